/*
 * Presents the power-up mode choice for an element. Selected is re-raised when the model property
 * changes, and Options is re-raised when the element's latch-reset input node changes. For
 * latch-reset function blocks whose latch-reset node is visible, manual power-up is left out of
 * the options.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using CALVAVO.Common.WeakEvents;
using CALVAVO.Model;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Enumerations;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    public class EditPropertyPowerUpModeVM : EditPropertyVM<PowerUpMode>
    {
        private readonly InputNodeLatchReset _latchResetProperty;

        public EditPropertyPowerUpModeVM(EditPropertiesVM parent,
            PowerUpMode property)
            : base(parent, property)
        {
            _property.PropertyChangedWeakSubscribe<EditPropertyPowerUpModeVM>(this,
                (t, s, e) => t.property_PropertyChanged(s, e));

            // The owner may have no latch-reset node, so the subscription is made only when it
            // exists, and Options checks it again.
            _latchResetProperty = parent.PropertyOwner.InputNodeLatchReset;
            if (_latchResetProperty != null)
                _latchResetProperty.PropertyChangedWeakSubscribe<EditPropertyPowerUpModeVM>(this,
                (t, s, e) => t.latchResetProperty_PropertyChanged(s, e));
        }

        void latchResetProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(() => Options);
        }

        void property_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(() => Selected);
        }

        public IEnumerable<PowerUpType> Options
        {
            get
            {
                // Manual power-up is removed only when all three conditions hold; in every other
                // case the full ValidValues list is returned.
                if (_parent.ElementType == ElementType.FUNCTION_BLOCK_LATCH_RESET 
                    && _latchResetProperty != null
                    && _latchResetProperty.Visibility == NodeVisibility.Visible)
                {
                    return _property.ValidValues.AsEnumerable()
                        .Where(v => v != PowerUpType.POWER_UP_MANUAL);
                }
                return _property.ValidValues.AsEnumerable();
            }
        }

        public PowerUpType Selected
        {
            get { return _property.Value; }
            set
            {
                // The model is written only on a real change; its notification then re-raises
                // Selected.
                if (value != Selected)
                {
                    _property.Value = value;
                }
            }
        }
    }
}
