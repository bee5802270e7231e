using System.Linq;
using CALVAVO.Common.Collections;
using CALVAVO.Model;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Dialogs;

namespace CALVAVO.ViewModel.Equipment
{
    /// <summary>
    /// The equipment tab: the project's modules in slot order, and adding an expansion module.
    /// </summary>
    public class EquipmentVM : ViewModelBase
    {
        private readonly Project _project;
        private EditModeCommand _addModuleCommand;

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
    }
}
