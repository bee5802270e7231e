/*
 * Shows one input element in the info view and lets the user edit it, delete it or move it to
 * another functional page. Updates of the element and bulk changes to the project's functional
 * page list both lead into OnUpdateInput. That method re-reads the type, name and quick-view
 * properties, re-evaluates the commands, and tells bindings that the list of valid pages may have
 * changed. Edit and delete are disabled while a drag is in progress.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Common.WPF.Drag;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Functional;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Info
{
    public class InfoInputVM : InfoviewBase<Base>
    {
        private IEnumerable<KVPInfo> _properties;
        private ElementType _elementType;
        private string _name;

        public InfoInputVM(Base input, Project project) : base(input, project)
        {
            Base.UpdatedEventInfo.WeakSubscribe(input, this, (t, s, e) => t.OnUpdateInput(s, e));
            // Called directly once so the bound properties hold values before any event fires.
            // Null sender and args are passed because the handler does not read them.
            OnUpdateInput(null, null);

            // Page changes can alter which pages are valid for the element, so they trigger the
            // same refresh.
            project.FunctionalPages.CollectionChangedBulkWeakSubscribe(this, (t, s, e) => t.OnUpdateInput(s, e));
        }

        private void OnUpdateInput(object sender, System.EventArgs e)
        {
            ElementType = _model.Type;
            Name = _model.FullName;
            this.Properties = KVPInfo.FromProperties(_model.Properties, KVPInfo.KVPLocation.QuickView).ToArray();
            // The delete command is created lazily, so it is only notified once something has read
            // it. EditCommand's getter creates its own command if needed.
            if (_deleteCommand != null) _deleteCommand.RaiseCanExecuteChanged();
            EditCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(() => ValidPages);
        }

        public IEnumerable<KVPInfo> Properties
        {
            get { return _properties; }
            private set { Set(() => this.Properties, ref _properties, value); }
        }

        public ElementType ElementType
        {
            get { return _elementType; }
            private set { Set(() => ElementType, ref _elementType, value); }
        }

        public string Name
        {
            get { return _name; }
            private set { Set(() => Name, ref _name, value); }
        }

        public IEnumerable<Page> ValidPages
        {
            get { return InfoviewBase<Base>.ValidPagesForElement(_project, _model); }
        }

        public Page SelectedPage
        {
            // The current page is read from the element's master location on each get, not cached.
            get { return _model.Properties.MasterLocation.Value.Page; }
            set
            {
                // Null and the page already in use are ignored, so rebinding the same value does
                // not move the element.
                if (value != SelectedPage && value != null)
                {
                    UpdateFunctionalPage(_project, _model, value);
                    RaisePropertyChanged(() => SelectedPage);
                }
            }
        }

        public EditModeCommand EditCommand
        {
            get
            {
                if (_editCommand == null)
                {
                    _editCommand = new EditModeCommand(MessengerInstance, OnEdit, CanEdit);
                    _editCommand.Label = TextVM.FromTextKey(TextKey.Edit_Edit);
                }
                return _editCommand;
            }
        }
        private EditModeCommand _editCommand;

        void OnEdit()
        {
            MessengerInstance.Send(new EditObjectMessage(_model));
        }

        bool CanEdit()
        {
            return !DragDropContext.IsDragging;
        }

        public override ICommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                {
                    _deleteCommand = new EditModeCommand(MessengerInstance, OnDelete, CanDelete);
                    _deleteCommand.Label = TextVM.FromTextKey(TextKey.Edit_Delete);
                }
                return _deleteCommand;
            }
        }

        private EditModeCommand _deleteCommand;

        void OnDelete()
        {
            // Only physical elements and virtual non-safety inputs are removed. For any other
            // model nothing is deleted, but the unselect message is still sent.
            if (_model is IPhysicalElement)
            {
                _project.DeleteEquipmentElement(_model);
            }
            else if (_model is VirtualNonSafetyInput)
            {
                _project.DeleteEquipmentElement(_model);
            }
            MessengerInstance.Send(new Messages.UnselectItemMessage(_model));
        }

        bool CanDelete()
        {
            return !DragDropContext.IsDragging;
        }

    }
}
