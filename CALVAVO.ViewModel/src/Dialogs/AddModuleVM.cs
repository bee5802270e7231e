/*
 * Drives the add-module dialog. The dialog asks the project for addable modules and builds one
 * category view model per distinct category. Each category lists its descriptors and offers a
 * command that adds the chosen module, closes the dialog and announces the new module for
 * selection. That command's can-execute rules decide when the modules of a category may be added.
 */
using System.Collections.Generic;
using System.Linq;
using CALVAVO.Model;
using CALVAVO.ViewModel.Command;
using CALVAVO.Language;
using System.Windows.Input;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs
{
    public class AddModuleVM : DialogBase
    {
        private readonly Project _project;
        /// <summary>
        /// Static, so the chosen tab is shared by every instance and is still selected the next
        /// time the dialog opens.
        /// </summary>
        private static int _selectedCategoryIndex;
        private ICommand _requestCloseCommand;

        public AddModuleVM(Project project)
        {
            _project = project;

            var categories = _project.QueryAddableModules().Select(qr => qr.Value.CategoryType)
               .Distinct().Select(cat => new AddModuleCategoryVM(this, cat)).ToList();         
			this.Categories = categories;       
        }

        public Project Project => _project;

        public int SelectedCategoryIndex
        {
            get
            {
                // Guards against a stored index from an earlier dialog that had more categories.
                // For example, a stored 4 with 3 categories reads as 0.
                if(_selectedCategoryIndex < this.Categories.Count())
                {
                    return _selectedCategoryIndex;
                }
                return 0;
            }
            set
            {
                // Compares against the stored value, not the clamped one the getter returns.
                if (value != _selectedCategoryIndex)
                {
                    _selectedCategoryIndex = value;
                    RaisePropertyChanged(() => this.SelectedCategoryIndex);
                }
            }
        }

        public IEnumerable<AddModuleCategoryVM> Categories { get; private set; }

        public ICommand RequestCloseCommand => _requestCloseCommand ?? (_requestCloseCommand = new StandardCommand(this.Close));

        public override ICommand CancelCloseCommand => RequestCloseCommand;
    }

    public class AddModuleCategoryHeaderVM : ViewModelBase
    {        
        public AddModuleCategoryHeaderVM()
        {
        }
    }

    public class AddModuleCategoryVM : ViewModelBase
    {
        private readonly AddModuleVM _parent;
        private readonly CategoryType? _category;

        private ICommand _selectedCommand;

        public AddModuleCategoryVM(AddModuleVM parent, CategoryType? category)
        {
            _parent = parent;
            _category = category;

            // A null category stands for the "all modules" list and takes every addable
            // descriptor.
            if (_category != null) {
                this.Descriptors = _parent.Project.QueryAddableModules().Select(r => r.Value).Where(r => r.CategoryType == category).ToArray();
            }
            else {
                this.Descriptors = _parent.Project.QueryAddableModules().Select(r => r.Value).ToArray();
            }
        }

        public AddModuleVM Parent => _parent;

        public ViewModelBase Header
        {
            get
            {
                if (_category != null) {
                    return new IconSelectorCategoryHeaderVM(_category.Value);
                }
                else {
                    return TextVM.FromTextKey(TextKey.All_Modules);
                }
            }
        }
        public IEnumerable<ModuleDescriptor> Descriptors { get; private set; }

        public ICommand SelectedCommand => _selectedCommand ?? (_selectedCommand = new StandardCommand<ModuleDescriptor>((md) =>
        {
            // The module gets the descriptor's default properties. The dialog closes before the
            // selection message is sent.
            var module = _parent.Project.AddNewEquipmentModule(md, md.CreateDefaultProperties());
            _parent.RequestCloseCommand.Execute(null);

            MessengerInstance.Send(new SelectItemMessage(module));

        }, (md) => {
            // These checks use the category of this list, not the category of the descriptor
            // passed in. IO modules need no EtherCAT module already added, plus a base module with
            // Ethernet that is expandable.
            if (_category == CategoryType.IO_MODULE) {
                if (_parent.Project.IsEthercatAdded || !_parent.Project.BaseModule.Properties.HasEthernet.Value || !_parent.Project.BaseModule.Properties.IsExpandable.Value) 
                { 
                    return false; 
                }
            }

            if (_category != CategoryType.IO_MODULE) {
                // Other lists are blocked only when no EtherCAT module is added and the module
                // count has reached the maximum. With EtherCAT added, this check sets no limit.
                if(!_parent.Project.IsEthercatAdded && _parent.Project.Modules.Count == Constants.MAXIMUM_MODULES) { 
                    return false;
                }
            }

            return true;
        }));
    }

    public class CategoryTypeTextVM : ViewModelBase
    {
        private readonly CategoryType? _categoryType;

        public CategoryTypeTextVM(CategoryType? categoryType)
        {
            _categoryType = categoryType;
        }

        public CategoryType? CategoryType => _categoryType;
    }
}
