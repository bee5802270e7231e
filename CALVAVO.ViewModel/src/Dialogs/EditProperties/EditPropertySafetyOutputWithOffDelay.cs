/*
 * Links a safety output to another safety output. The control is visible only when the owner has
 * an off-delay and at least one available target exists. The choices are the NONE text key
 * followed by the valid, available outputs returned by the project query. Choosing NONE stores
 * null. When the dialog starts closing without an off-delay, the link is reset to NONE. Changes to
 * the owner's OutputDelay refresh both the list and the visibility.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Selections;
using CALVAVO.ViewModel.Dialogs.EditProperties;
using SafetyOutput = CALVAVO.Model.Element.SafetyOutput;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    public class EditPropertySafetyOutputWithOffDelay : EditPropertyVM<LinkToSafetyOutput>
    {
        /// <summary>
        /// Stands for "no link" in the list, and SelectedValue returns it whenever the property
        /// value is null.
        /// </summary>
        private readonly TextKey _noneText = TextKey.NONE;

        public EditPropertySafetyOutputWithOffDelay(EditPropertiesVM parent, LinkToSafetyOutput property) 
            : base(parent, property)
        {
            if (_property.Owner.OutputDelay != null)
            {
                _property.Owner.OutputDelay.PropertyChangedWeakSubscribe(this, (t, s, e) => t.OutputDelay_PropertyChanged(s, e));
            }

            SetVisibility();
            parent.RequestCloseStart += parent_RequestCloseStart;
        }

        /// <summary>
        /// On closing, any link is cleared unless the owner has a delay and it is an off-delay.
        /// </summary>
        private void parent_RequestCloseStart(object sender, EditPropertiesVM.ClosingEventArgs e)
        {
            // Assigning the text key goes through the setter, where the as-cast turns it into
            // null.
            if (_property.Owner.OutputDelay == null || _property.Owner.OutputDelay.DelayType != DelayType.OFF_DELAY)
                SelectedValue = _noneText;
        }

        private void OutputDelay_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change of delay type can switch the control on or off, so the choices and the
            // visibility are both re-evaluated.
            RaisePropertyChanged(() => PossibleValues);
            SetVisibility();
        }

        private void SetVisibility()
        {
            if (_property.Owner.OutputDelay != null
                    && _property.Owner.OutputDelay.DelayType == DelayType.OFF_DELAY
                    && PossibleSafetyOutputValues.Any())
            {
                Visible = true;
            }
            else
                Visible = false;
        }

        public object SelectedValue
        {
            get
            {
                return _property.Value ?? (object)_noneText;
            }
            set
            {
                if (value != this.SelectedValue)
                {
                    // The NONE entry, or any value that is not a SafetyOutput, is stored as null.
                    _property.Value = value as SafetyOutput;
                    RaisePropertyChanged(() => SelectedValue);
                }
            }
        }

        public IEnumerable<object> PossibleValues
        {
            get
            {
                // NONE always comes first, ahead of the queried outputs.
                yield return _noneText;
                foreach (SafetyOutput pv in PossibleSafetyOutputValues)
                    yield return pv;
            }
        }

        private IEnumerable<SafetyOutput> PossibleSafetyOutputValues
        {
            get
            {
                // When ExistingElement is null or not a SafetyOutput, there are no candidates, so
                // Visible stays false.
                var mod = _parent.ExistingElement as SafetyOutput;
                if (mod == null)
                    yield break;
                var o = Property.Owner;
                // Only results marked IsAvailable are offered.
                foreach (var t in _parent.Project.QueryValidLinkToSafetyOutputs(mod, o).Where(pv => pv.IsAvailable))
                {
                    yield return t.Value;
                }
            }
        }
    }
}
