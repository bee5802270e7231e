/*
 * Shows a status output element in an info view. On construction it subscribes to the element's
 * Updated event and fills the type, full name and quick-view property list once, and each later
 * update refills them. For the dipswitch, rotary dipswitch and pushbutton types, an extra row
 * naming the element type under the projection label is appended. The edit command sends the
 * element off for editing. The delete command removes the element from the project and then asks
 * for it to be unselected.
 */
namespace CALVAVO.ViewModel.Info
{
    using System.Collections.Generic;
    using System.Linq;
    using CALVAVO.Common.WeakEvents;
    using CALVAVO.Language;
    using CALVAVO.Model;
    using CALVAVO.Model.Element;
    using CALVAVO.ViewModel.Command;
    using CALVAVO.ViewModel.Text;

    /// <summary>The view model of an Element::StatusOutput info view.</summary>
    public class InfoStatusOutputVM : InfoviewBase<Model.Element.StatusOutput>
    {
        /// <summary>
        /// Rebuilt as a new list on every update, so Set reports a change each time.
        /// </summary>
        private IEnumerable<KVPInfo> _properties;
        private ElementType _elementType;
        private string _name;
        private EditModeCommand _editCommand;
        private EditModeCommand _deleteCommand;

        /// <summary>Initializes a new instance of the <see cref="InfoStatusOutputVM"/> class.</summary>
        /// <param name="statusOutput">The elements status output.</param>
        /// <param name="project">The project.</param>
        public InfoStatusOutputVM(Model.Element.StatusOutput statusOutput, Model.Project project)
            : base(statusOutput, project)
        {
            // Subscribes through the static event info of the element base type. The handler gets
            // the view model as t rather than capturing this.
            Model.Element.Base.UpdatedEventInfo.WeakSubscribe<Model.Element.Base, InfoStatusOutputVM, System.EventArgs>(statusOutput, this, (t, s, e) => t.statusOutput_Updated(s, e));
            // Populates all values at once, since the handler uses neither sender nor arguments.
            statusOutput_Updated(null, null);
        }

        private void statusOutput_Updated(object sender, System.EventArgs e)
        {
            this.ElementType = _model.Type;
            this.Name = _model.FullName;

            // ToList gives a mutable list so that the extra row below can be appended.
            var props = KVPInfo.FromProperties(_model.Properties, KVPInfo.KVPLocation.QuickView).ToList();
            // Only for these three types is an additional row added, whose value is the text for
            // the element type; its third argument is null.
            if (_model.Type == ElementType.BmsRotaryDipswitch
                || _model.Type == ElementType.BmsDipswitch
                || _model.Type == ElementType.BmsPushbutton)
            {
                props.Add(new KVPInfo(TextVM.FromTextKey(TextKey.Projection), TextVM.FromElementType(_model.Type), null));
            }

            this.Properties = props;
        }

        /// <summary>
        /// Gets the properties to show in the infoview.
        /// </summary>
        public IEnumerable<KVPInfo> Properties
        {
            get => _properties;
            private set => this.Set(() => this.Properties, ref _properties, value);
        }

        /// <summary>
        /// Gets the type of the element.
        /// </summary>
        public ElementType ElementType
        {
            get => _elementType;
            private set => this.Set(() => this.ElementType, ref _elementType, value);
        }

        /// <summary>
        /// Gets the name of the element.
        /// </summary>
        public string Name
        {
            get => _name;
            private set => this.Set(() => this.Name, ref _name, value);
        }

        /// <summary>
        /// Gets the edit command.
        /// </summary>
        public EditModeCommand EditCommand
        {
            get
            {
                if (_editCommand == null)
                {
                    _editCommand = new EditModeCommand(this.MessengerInstance, this.OnEdit, this.CanEdit);
                    _editCommand.Label = TextVM.FromTextKey(TextKey.Edit);
                }

                return _editCommand;
            }
        }

        private void OnEdit()
        {
            // The object sent for editing is the element itself, not the project.
            this.MessengerInstance.Send(new Messages.EditObjectMessage(_model));
        }

        private bool CanEdit()
        {
            return true;
        }

        /// <summary>Gets the delete command.</summary>
        public override System.Windows.Input.ICommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                {
                    // Built lazily like the edit command, reusing the same command type but with a
                    // Delete label.
                    _deleteCommand = new EditModeCommand(this.MessengerInstance, this.OnDelete, this.CanDelete);
                    _deleteCommand.Label = TextVM.FromTextKey(TextKey.Delete);
                }

                return _deleteCommand;
            }
        }

        private void OnDelete()
        {
            // Removal from the project comes first. The unselect message then lets the selection
            // holder drop the element, which rebuilds the info view.
            _project.DeleteEquipmentElement(_model);
            this.MessengerInstance.Send(new Messages.UnselectItemMessage(_model));
        }

        private bool CanDelete()
        {
            return true;
        }
    }
}
