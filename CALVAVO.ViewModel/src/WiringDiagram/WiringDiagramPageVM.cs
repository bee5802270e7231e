using System.Collections.Generic;
using System.Linq;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.WiringDiagram
{
    /// <summary>
    /// The wiring diagram page of one module: its inputs and safety outputs with the terminals
    /// they use, and the terminals still free. Rebuilt when the module, its elements or its free
    /// terminals change.
    /// </summary>
    public class WiringDiagramPageVM : ViewModelBase
    {
        private readonly WiringDiagramVM _parent;
        private readonly Project _project;
        private readonly Module _module;
        private List<WiringDiagramInputTerminalBindingVM> _inputs;
        private List<WiringDiagramOutputTerminalBindingVM> _outputs;
        private WiringDiagramAvailableTerminalsVM _availableTerminals;

        public WiringDiagramPageVM(WiringDiagramVM parent, Project project, Module module)
        {
            _parent = parent;
            _project = project;
            _module = module;
            Refresh();
            _module.Updated += (s, e) => Refresh();
            // Inputs and safety outputs added to or deleted from the module, and the terminals
            // that frees or takes (the module announces those before or after the list changes).
            _module.Inputs.CollectionChangedBulk += (s, e) => Refresh();
            _module.SafetyOutputs.CollectionChangedBulk += (s, e) => Refresh();
            _module.PropertyChanged += (s, e) => { if (e.PropertyName == "AvailableTerminals") Refresh(); };
        }

        private void Refresh()
        {
            Inputs = _module.Inputs.Select(i => new WiringDiagramInputTerminalBindingVM(i)).ToList();
            Outputs = _module.SafetyOutputs.Select(o => new WiringDiagramOutputTerminalBindingVM(o)).ToList();
            AvailableTerminals = new WiringDiagramAvailableTerminalsVM(_module.AvailableTerminals, TextVM.FromTextKey(TextKey.LABEL_TERMINAL_AVAILABLE));
        }

        public Module Module
        {
            get { return _module; }
        }

        public TextVM Title
        {
            get { return TextVM.FromModuleType(_module.ModuleType); }
        }

        public List<WiringDiagramInputTerminalBindingVM> Inputs
        {
            get { return _inputs; }
            private set { Set(() => Inputs, ref _inputs, value); }
        }

        public List<WiringDiagramOutputTerminalBindingVM> Outputs
        {
            get { return _outputs; }
            private set { Set(() => Outputs, ref _outputs, value); }
        }

        public WiringDiagramAvailableTerminalsVM AvailableTerminals
        {
            get { return _availableTerminals; }
            private set { Set(() => AvailableTerminals, ref _availableTerminals, value); }
        }
    }
}
