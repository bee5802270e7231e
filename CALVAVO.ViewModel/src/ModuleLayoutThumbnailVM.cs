/*
 * Exposes a project's module collection for thumbnail display, together with commands that are
 * created on first access and then cached. Selecting a module sends a SelectItemMessage carrying
 * it over this view model's messenger. The edit command is built with that messenger and OnEdit.
 */
namespace CALVAVO.ViewModel
{
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;
    using System.Windows;
    using System.Windows.Input;
    using CALVAVO.Common.Collections;
    using CALVAVO.Model.Services;
    using CALVAVO.ViewModel.Command;
    using CALVAVO.ViewModel.Messages;

    public class ModuleLayoutThumbnailVM : ViewModelBase
    {
        private readonly IBulkObservableCollection<CALVAVO.Model.Module> _modules;

        private EditModeCommand<CALVAVO.Model.Module> _editCommand;
        private ICommand _selectCommand;

        public ModuleLayoutThumbnailVM(CALVAVO.Model.Project model)
        {
            // The collection returned by model.Modules is read once here and not read again later.
            this._modules = model.Modules;
        }
        public CALVAVO.Model.Project Model { get; private set; }
        public IBulkObservableCollection<CALVAVO.Model.Module> Modules
        {
            get
            {
                return this._modules;
            }
        }
        public EditModeCommand<CALVAVO.Model.Module> EditCommand
        {
            get
            {
                // The command is created once, so every binding gets the same command instance.
                if (this._editCommand == null) {
                    this._editCommand = new EditModeCommand<CALVAVO.Model.Module>(this.MessengerInstance, this.OnEdit);
                }
                return this._editCommand;
            }
        }
        public ICommand SelectCommand
        {
            get
            {
                if (this._selectCommand == null) {
                    this._selectCommand = new StandardCommand<CALVAVO.Model.Module>(this.OnSelect);
                }
                return this._selectCommand;
            }
        }
        /// <summary>
        /// Any recipient registered for SelectItemMessage on this view model's messenger receives
        /// the module.
        /// </summary>
        protected void OnSelect(CALVAVO.Model.Module module)
        {
            this.MessengerInstance.Send<SelectItemMessage>(new SelectItemMessage(module));
        }
        protected void OnEdit(CALVAVO.Model.Module module)
        {
        }
    }
}
