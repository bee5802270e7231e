using System.Linq;
using CALVAVO.Common.Collections;
using CALVAVO.Model;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Dialogs;

namespace CALVAVO.ViewModel.Equipment
{
    /// <summary>
    /// The equipment tab: the project's modules in slot order, adding an expansion module, and adding
    /// elements (inputs, status outputs) to a module.
    /// </summary>
    public class EquipmentVM : ViewModelBase
    {
        private readonly Project _project;
        private EditModeCommand _addModuleCommand;
        private EditModeCommand<Module> _addElementCommand;

        public EquipmentVM(Project project)
        {
            _project = project;
        }

        public Project Model
        {
            get { return _project; }
        }

        public IBulkObservableCollection<Module> Modules
        {
            get { return _project.Modules; }
        }

        /// <summary>
        /// Opens the module picker while any module can still be added.
        /// </summary>
        public EditModeCommand AddModuleCommand
        {
            get
            {
                return _addModuleCommand ?? (_addModuleCommand = new EditModeCommand(MessengerInstance,
                    () => ShowDialog(new AddModuleVM(_project)),
                    () => _project.QueryAddableModules().Any(r => r.IsAvailable)));
            }
        }

        /// <summary>
        /// Opens the element picker for the elements the given module can take.
        /// </summary>
        public EditModeCommand<Module> AddElementCommand
        {
            get
            {
                return _addElementCommand ?? (_addElementCommand = new EditModeCommand<Module>(MessengerInstance,
                    module => ShowDialog(new AddInputVM(_project, module, null)),
                    module => module != null && _project.QueryAddablePhysicalElements(module).Any(r => r.IsAvailable)));
            }
        }
    }
}
