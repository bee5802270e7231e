using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Property;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    /// <summary>
    /// Dialog that edits a set of properties (a new element's defaults, or a copy of an existing
    /// element's, module's or project's). It builds one row per property it knows how to edit;
    /// Save lets the rows write back their working values, then hands the properties to the
    /// caller's save action. Cancel drops the edits.
    /// </summary>
    public class EditPropertiesVM : DialogBase
    {
        /// <summary>
        /// Raised when the dialog starts closing; IsSaving tells a save from a cancel.
        /// </summary>
        public class ClosingEventArgs : EventArgs
        {
            public ClosingEventArgs(bool isSaving)
            {
                IsSaving = isSaving;
            }

            public bool IsSaving { get; private set; }
        }

        private readonly Project _project;
        private readonly Owner _propertyOwner;
        private readonly Action<Owner> _onSave;
        private readonly ElementType _elementType;
        private readonly ObservableCollection<EditPropertyVM> _rows = new ObservableCollection<EditPropertyVM>();
        private TextVM _header;
        private StandardCommand _saveCommand;
        private StandardCommand _cancelCommand;

        public event EventHandler<ClosingEventArgs> RequestCloseStart;

        public EditPropertiesVM(Project project, Owner propertyOwner, Action<Owner> onSave, ElementType elementType, int modifiedCount = 0)
        {
            _project = project;
            _propertyOwner = propertyOwner;
            _onSave = onSave;
            _elementType = elementType;
            // ElementType.None (project settings, new project) has no text; those callers set Header.
            _header = elementType == ElementType.None ? null : TextVM.FromElementType(elementType);

            // CreateRows is lazy, so it runs here, once. It reads _propertyOwner and passes this
            // to each row, so the fields above must be assigned before the loop.
            foreach (var row in CreateRows())
            {
                _rows.Add(row);
            }
        }

        public Project Project
        {
            get { return _project; }
        }

        public Owner PropertyOwner
        {
            get { return _propertyOwner; }
        }

        public ElementType ElementType
        {
            get { return _elementType; }
        }

        /// <summary>
        /// The element whose properties are edited; null while a new element is being made.
        /// </summary>
        public Model.Element.Base ExistingElement
        {
            get { return _propertyOwner.Parent; }
        }

        public bool IsNew
        {
            get { return ExistingElement == null; }
        }

        public ElementDescriptor ElementDescriptor
        {
            get { return ElementDescriptorDictionary.LookupByElementType(_elementType); }
        }

        public TextVM Header
        {
            get { return _header; }
            // Callers with ElementType.None set this after construction; Set raises the change
            // notification so the view picks up the late value.
            set { Set(() => Header, ref _header, value); }
        }

        public IEnumerable<EditPropertyVM> Rows
        {
            get { return _rows; }
        }

        public StandardCommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    // Only visible rows are checked, so an invalid value in a hidden row never
                    // blocks Save.
                    _saveCommand = new StandardCommand(OnSave, () => _rows.All(r => !r.Visible || r.IsValid));
                    _saveCommand.Label = TextVM.FromTextKey(TextKey.Save);
                }
                return _saveCommand;
            }
        }

        public StandardCommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new StandardCommand(OnCancel);
                    _cancelCommand.Label = TextVM.FromTextKey(TextKey.CANCEL);
                }
                return _cancelCommand;
            }
        }

        /// <summary>
        /// Closing the window goes through Cancel, so it also raises RequestCloseStart(false)
        /// instead of closing silently.
        /// </summary>
        public override ICommand CancelCloseCommand
        {
            get { return CancelCommand; }
        }

        private void OnSave()
        {
            // Raised before Close and before _onSave, so handlers can commit their working values
            // to the properties before the caller receives the owner.
            RaiseRequestCloseStart(true);
            Close();
            // The save action is optional; with none, Save still raises the event and closes.
            if (_onSave != null)
            {
                _onSave(_propertyOwner);
            }
        }

        private void OnCancel()
        {
            RaiseRequestCloseStart(false);
            Close();
        }

        private void RaiseRequestCloseStart(bool isSaving)
        {
            // Copied to a local so an unsubscribe between the null check and the call cannot leave
            // a null handler.
            var handler = RequestCloseStart;
            if (handler != null)
            {
                handler(this, new ClosingEventArgs(isSaving));
            }
        }

        /// <summary>
        /// One row per editable property, the name first. Properties with no row here (nodes'
        /// connections, locations, network settings…) are edited elsewhere and pass unchanged.
        /// </summary>
        private IEnumerable<EditPropertyVM> CreateRows()
        {
            var owner = _propertyOwner;
            // Properties that get a combined or special row go in here, so the generic loop at the
            // end does not add a second row for them.
            var handled = new HashSet<Base>();

            if (owner.Name != null)
            {
                handled.Add(owner.Name);
                yield return new EditPropertyNameVM(this, owner.Name);
            }

            // The controller's optional features are edited together.
            if (owner.HasIsd != null && owner.HasDisplay != null && owner.HasEthernet != null)
            {
                handled.Add(owner.HasIsd);
                handled.Add(owner.HasDisplay);
                handled.Add(owner.HasEthernet);
                yield return new EditPropertyBaseModuleVM(this, owner.HasIsd, owner.HasDisplay, owner.HasEthernet);
            }

            // Circuit and Module share one row only when both exist; otherwise each is handled
            // alone in the loop below.
            if (owner.Circuit != null && owner.Module != null)
            {
                handled.Add(owner.Circuit);
                handled.Add(owner.Module);
                yield return new EditPropertyCircuitVM(this, owner.Circuit, owner.Module);
            }

            // Two rows edit the same OneShotMode property, one for the mode and one for its cancel
            // type.
            if (owner.OneShotMode != null)
            {
                handled.Add(owner.OneShotMode);
                yield return new EditPropertyOneShotModeVM(this, owner.OneShotMode);
                yield return new EditOneShotCancelType(this, owner.OneShotMode);
            }

            // Three rows edit the same OutputDelay property; it is marked handled once.
            if (owner.OutputDelay != null)
            {
                handled.Add(owner.OutputDelay);
                yield return new EditPropertyOutputDelayVM(this, owner.OutputDelay);
                yield return new EditPropertyOutputDelayVM.EditCancelType(this, owner.OutputDelay);
                yield return new EditPropertyOutputDelayVM.EditEndLogicType(this, owner.OutputDelay);
            }

            // Remaining properties keep the owner's enumeration order. A null from CreateRow means
            // no row, and the property passes through unchanged.
            foreach (Base property in owner)
            {
                if (handled.Contains(property))
                    continue;

                EditPropertyVM row = CreateRow(property);
                if (row != null)
                {
                    yield return row;
                }
            }
        }

        /// <summary>
        /// The first matching test wins. InchPeriod and the two debounce times are matched by
        /// identity before the general ITimeLimit test, which would otherwise claim them. Any test
        /// for a base type must stay below the tests for types derived from it.
        /// </summary>
        private EditPropertyVM CreateRow(Base property)
        {
            var owner = _propertyOwner;

            if (property is TextString)
                return new EditPropertyTextVM(this, (TextString)property);
            if (property is ProjectDate)
                return new EditPropertyProjectDateVM(this, (ProjectDate)property);
            if (property is Model.Property.Boolean)
                return new EditPropertyBooleanVM(this, (Model.Property.Boolean)property, TextVM.FromPropertyType(property.Type));
            if (property is Model.Property.Selections.Module)
                return new EditPropertyModuleVM(this, (Model.Property.Selections.Module)property);
            if (property is Model.Property.Selections.FunctionBlock)
                return new EditPropertyFunctionBlockVM(this, (Model.Property.Selections.FunctionBlock)property);
            if (property is Model.Property.Selections.BypassBlock)
                return new EditPropertyBypassBlockVM(this, (Model.Property.Selections.BypassBlock)property);
            if (property is Model.Property.Selections.MutingBlock)
                return new EditPropertyMutingBlockVM(this, (Model.Property.Selections.MutingBlock)property);
            if (property is Model.Property.Selections.LinkToSafetyOutput)
                return new EditPropertySafetyOutputWithOffDelay(this, (Model.Property.Selections.LinkToSafetyOutput)property);
            if (property is Model.Property.Selections.Input)
                return new EditPropertyInputVM(this, (Model.Property.Selections.Input)property);
            if (property is Model.Property.Selections.SafetyOutput)
                return new EditPropertyOutputVM(this, (Model.Property.Selections.SafetyOutput)property);
            if (property is Model.Property.Enumerations.Simultaneity)
                return new EditPropertyEnumSimultaneity(this, (Model.Property.Enumerations.Simultaneity)property);
            if (property is Model.Property.Enumerations.PowerUpMode)
                return new EditPropertyPowerUpModeVM(this, (Model.Property.Enumerations.PowerUpMode)property);
            if (property is Model.Property.Enumerations.BypassOverrideMode)
                return new EditPropertyBypassOverrideMode(this, (Model.Property.Enumerations.BypassOverrideMode)property);
            if (property is ClosedLoopOutputs)
                return new EditPropertyClosedLoopOutputsVM(this, (ClosedLoopOutputs)property);
            if (property is VoltageRange)
                return new EditPropertyVoltageRangeVM(this, (VoltageRange)property);
            if (property is ISDChannel)
                return new EditPropertyISDChannelVM(this, (ISDChannel)property);
            if (property is PressControlColorConfig)
                return new EditPropertyPressControlColorConfigVM(this, (PressControlColorConfig)property);
            if (property == owner.InchPeriod)
                return new EditPropertyInchPeriodVM(this, (ITimeLimit)property, TextVM.FromPropertyType(property.Type));
            if (property == owner.DebounceTimeOpenClosed || property == owner.DebounceTimeClosedOpen)
                return new EditPropertyTimeOpenCloseVM(this, (TimeLimit)property, TextVM.FromPropertyType(property.Type));
            if (property is ITimeLimit)
                return new EditPropertyTimeVM(this, (ITimeLimit)property, TextVM.FromPropertyType(property.Type));
            if (property is Node)
                return new EditPropertyNodeVisibilityVM(this, (Node)property);
            return null;
        }
    }
}
