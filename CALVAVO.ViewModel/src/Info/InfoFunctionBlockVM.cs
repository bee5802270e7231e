/*
 * Drives the info panel for a function block: its name, type, quick-view property rows, a page
 * picker, and edit and delete commands. The constructor weakly subscribes to the block's update
 * event and to bulk changes of the project's functional pages. Both route to one refresh handler,
 * which is also run once directly so the panel is filled before any event fires. That handler
 * copies values from the model, re-evaluates both commands and announces ValidPages. Edit only
 * sends a message for another handler to act on. Delete changes the project and then sends
 * messages about the result.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using CALVAVO.Common.Collections;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Device;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Functional;
using CALVAVO.Model.Property;
using CALVAVO.Model.Terminals;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Dialogs.EditProperties;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;
using System.Windows.Input;
using CALVAVO.Common.WPF.Drag;
using CALVAVO.Model.FunctionBlock;
using Block = CALVAVO.Model.Element.Block;
using Base = CALVAVO.Model.Element.Base;

namespace CALVAVO.ViewModel.Info
{
    public class InfoFunctionBlockVM : InfoviewBase<Block>
    {
        #region Constructors

        public InfoFunctionBlockVM(Block functionBlock, Project project)
            : base(functionBlock, project)
        {
            // The block is subscribed to through a weak helper, so the subscription itself does
            // not hold this view model.
            CALVAVO.Common.WeakEvents.Extensions.WeakSubscribe<Base, InfoFunctionBlockVM, EventArgs>(Base.UpdatedEventInfo, functionBlock, this, (t, s, e) => t.functionBlock_Updated(s, e));

            // Null sender and args are passed because the handler reads neither; it works only
            // from _model.
            functionBlock_Updated(null, null);

            // Page collection changes refresh the panel because ValidPages is computed from the
            // project's pages.
            CALVAVO.Common.WeakEvents.Extensions.CollectionChangedBulkWeakSubscribe<InfoFunctionBlockVM>(project.FunctionalPages, this,
                 (t, s, e) => t.functionBlock_Updated(s, e));
        }

        private void functionBlock_Updated(object sender, EventArgs e)
        {
            this.ElementType = this._model.Type;
            this.Name = this._model.FullName;
            this.Properties = KVPInfo.FromProperties(this._model.Properties, KVPInfo.KVPLocation.QuickView).ToArray();

            // The commands are created lazily by their getters, so they stay null until something
            // reads them; the checks skip refreshing commands that do not exist yet.
            if (this._editCommand != null) 
                this._editCommand.RaiseCanExecuteChanged();

            if (this._deleteCommand != null) 
                this._deleteCommand.RaiseCanExecuteChanged();

            // update valid pages so any property editors can get refreshed
            RaisePropertyChanged(() => this.ValidPages);
        }
        #endregion

        #region Public Properties

        IEnumerable<KVPInfo> _properties;
        public IEnumerable<KVPInfo> Properties
        {
            get { return this._properties; }
            private set { this.Set(() => this.Properties, ref this._properties, value); }
        }

        ElementType _elementType;
        public ElementType ElementType
        {
            get { return this._elementType; }
            private set { this.Set(() => this.ElementType, ref this._elementType, value); }
        }

        string _name;
        public string Name
        {
            get { return this._name; }
            private set { this.Set(() => this.Name, ref this._name, value); }
        }

        public IEnumerable<Model.Functional.Page> ValidPages
        {
            get { return ValidPagesForElement(this._project, this._model); }
        }

        public Model.Functional.Page SelectedPage
        {
            // The selected page is read live from the block's master location rather than stored
            // here.
            get { return _model.Properties.MasterLocation.Value.Page; }
            set
            {
                // Null and the page already selected are ignored, so rebinding the same value does
                // not trigger a project update.
                if (value != null && !ReferenceEquals(value, this.SelectedPage))
                {
                    InfoviewBase<Block>.UpdateFunctionalPage(this._project, this._model, value);
                    RaisePropertyChanged(() => this.SelectedPage);
                }
            }
        }

        EditModeCommand _editCommand;
        public EditModeCommand EditCommand
        {
            get
            {
                if (this._editCommand == null)
                {
                    this._editCommand = new EditModeCommand(this.MessengerInstance, OnEdit, CanEdit);
                    this._editCommand.Label = TextVM.FromTextKey(TextKey.Edit);
                }

                return this._editCommand;
            }
        }

        private void OnEdit()
        {
            MessengerInstance.Send<EditObjectMessage>(new EditObjectMessage(_model));
        }

        private bool CanEdit()
        {
            // Editing is blocked while a drag is in progress; availability is re-queried each time
            // functionBlock_Updated runs.
            return DragDropContext.IsDragging == false;
        }

        EditModeCommand _deleteCommand;
        public override ICommand DeleteCommand
        {
            get
            {
                if (this._deleteCommand == null)
                {
                    this._deleteCommand = new EditModeCommand(this.MessengerInstance, OnDelete, CanDelete);
                    this._deleteCommand.Label = TextVM.FromTextKey(TextKey.Delete);
                }
                return this._deleteCommand;
            }
        }

        private void OnDelete()
        {
            // The block is removed from the project first. The press-control clean-up below then
            // reaches the parent through the removed block's ParentFunctionBlock.
            _project.DeleteFunctionalBlock(_model);

            PressControlInputsWithSQS pressControlSQS = this._model as PressControlInputsWithSQS;
            if (pressControlSQS != null)
            {
                PressControl parentPressControl = pressControlSQS.ParentFunctionBlock;
                if (parentPressControl != null)
                {
                    _project.DeleteOutNodeHighLowConnections(parentPressControl.Properties);

                    // The message carries false and the parent press control's name, so listeners
                    // can clear that parent's SQS selection.
                    MessengerInstance.Send<PressControlSQSSelectionChanged>(new PressControlSQSSelectionChanged(false, parentPressControl.Properties.Name.Value));
                }
            }

            // Unselect is sent last, after every project change for the deletion is done.
            MessengerInstance.Send<UnselectItemMessage>(new UnselectItemMessage(_model));
        }

        private bool CanDelete()
        {
            return DragDropContext.IsDragging == false;
        }

        #endregion // Public Properties
    }
}
