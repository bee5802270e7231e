/*
 * Shows a quick view of the element that owns the output node an element reference points to. The
 * constructor weakly subscribes to that owning element and calls UpdateData once. Each update
 * reloads properties, type, element, name and page number from _model, the output node given to
 * the base. The edit and delete commands are built on first get and then cached. Edit targets the
 * owning element, while delete removes only this reference from its page and unselects it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Functional;
using CALVAVO.Model.Property;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;
using Base = CALVAVO.Model.Element.Base;

namespace CALVAVO.ViewModel.Info
{
    /// <summary>
    /// Quick view for an element reference: shows the element that owns the referenced output node
    /// and its primary page.
    /// </summary>
    public class InfoElementReferenceVM : InfoviewBase<OutputNode>
    {
        /// <summary>
        /// The reference is kept because delete needs its page and unselects it, while _model holds
        /// only its output node.
        /// </summary>
        private readonly ElementReference _eleReference;
        private IEnumerable<KVPInfo> _properties;
        private ElementType _elementType;
        private Base _element;
        private string _name;
        private int _primaryPageNumber;

        public InfoElementReferenceVM(ElementReference eleReference, Project project) : base(eleReference.OutputNode, project)
        {
            _eleReference = eleReference;
            // Subscribes to the owning element, not the reference, so property edits on that
            // element refresh this view.
            Base.UpdatedEventInfo.WeakSubscribe(_eleReference.OutputNode.Owner.Parent, this, (t, s, e) => t.UpdateData(s, e));
            // Fills every property before any update event arrives; sender and args are unused
            // here.
            UpdateData(null, null);
        }

        private void UpdateData(object sender, System.EventArgs e)
        {
            // Properties come from the node's owner, but type, element, name and page come from
            // that owner's parent; ToArray takes a snapshot so the bound list is not re-enumerated
            // against the live model.
            this.Properties = KVPInfo.FromProperties(_model.Owner, KVPInfo.KVPLocation.QuickView).ToArray();
            ElementType = _model.Owner.Parent.Type;
            Element = _model.Owner.Parent;
            Name = _model.Owner.Parent.FullName;
            // One-based page number; a page not in the functional pages list gives IndexOf -1, so
            // 0.
            PrimaryPageNumber = _project.FunctionalPages.IndexOf(_model.Owner.Parent.Properties.MasterLocation.Value.Page) + 1;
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

        public Base Element
        {
            get { return _element; }
            private set { Set(() => Element, ref _element, value); }
        }

        public string Name
        {
            get { return _name; }
            private set { Set(() => Name, ref _name, value); }
        }

        public int PrimaryPageNumber
        {
            get { return _primaryPageNumber; }
            private set { Set(() => PrimaryPageNumber, ref _primaryPageNumber, value); }
        }

        public EditModeCommand EditCommand
        {
            get
            {
                // Built once on first access and cached, so every binding shares one command
                // carrying the Edit label.
                if (_editCommand == null)
                {
                    _editCommand = new EditModeCommand(MessengerInstance, OnEdit, CanEdit);
                    _editCommand.Label = TextVM.FromTextKey(TextKey.Edit_Edit);
                }
                return _editCommand;
            }
        }
        private EditModeCommand _editCommand;

        private void OnEdit()
        {
            // Edits the element that owns the output node, not the reference itself.
            MessengerInstance.Send(new EditObjectMessage(_eleReference.OutputNode.Owner.Parent));
        }

        /// <summary>
        /// Always returns true; this method adds no condition of its own to editing.
        /// </summary>
        private bool CanEdit()
        {
            return true;
        }

        /// <summary>
        /// Overrides the base delete command with an edit-mode command, built and cached the same
        /// way as EditCommand.
        /// </summary>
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
            // Deletes only the reference on this reference's page, then unselects the reference
            // object, not the output node.
            _project.DeleteFunctionalReference(_eleReference.OutputNode, this._eleReference.Page);
            MessengerInstance.Send(new UnselectItemMessage(_eleReference));
        }

        /// <summary>
        /// Always returns true, so this view adds no condition of its own to deleting the
        /// reference.
        /// </summary>
        bool CanDelete()
        {
            return true;
        }

    }
}
