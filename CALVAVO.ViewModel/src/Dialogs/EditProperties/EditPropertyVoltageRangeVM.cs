/*
 * Edits a voltage range property's lower and upper values within limits chosen by a 24 V or 48 V
 * mode flag held on the dialog's property owner. The constructor reads that flag and sets the
 * limits; toggling Is24VoltageMode writes the flag back, swaps the limits and resets both values
 * to mode defaults. The value setters drop without notice any input outside the limits or closer
 * to the other value than one increment. The range object is changed in place, and the class
 * reports no properties as handled.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Selections;
using CALVAVO.Model.Query;
using CALVAVO.Model.Terminals;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;
using XV = CALVAVO.Model.Element;
using XT = CALVAVO.Model.Property.Selections;
using XTS = CALVAVO.Model.Property.TextStrings;
using Base = CALVAVO.Model.Property.Base;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    public class EditPropertyVoltageRangeVM : EditPropertyVM
    {
        /// <summary>
        /// Mirror of the owner's flag, read from it in the constructor and written back to it by
        /// Is24VoltageMode.
        /// </summary>
        private bool _Is24VoltageModel;
        private decimal _UpperLimit;
        private decimal _LowerLimit;

        /// <summary>
        /// Limits for 24 V mode; the pair below is used otherwise. Both value setters treat them as
        /// inclusive.
        /// </summary>
        private static readonly decimal _UpperLimit24V = 14.0m;
        private static readonly decimal _LowerLimit24V = 7.0m;

        private static readonly decimal _UpperLimit48V = 48.0m;
        private static readonly decimal _LowerLimit48V = 2.0m;
        CALVAVO.Model.Property.VoltageRange _voltageRange;

        public EditPropertyVoltageRangeVM(EditPropertiesVM parent, CALVAVO.Model.Property.VoltageRange property)
            : base(parent)
        {
            _voltageRange = property;
           
            // The owner's value is cast to the Boolean property type, so it must be of that type.
            _Is24VoltageModel = ((Model.Property.Boolean)parent.PropertyOwner.Is24VoltageModel).Value;

            // The 24 V branch sets the fields directly without notification, while the other
            // branch goes through the properties and raises UpperLimit and LowerLimit changes.
            if (_Is24VoltageModel == true)
            {
                _UpperLimit = _UpperLimit24V;
                _LowerLimit = _LowerLimit24V;
            }
            else
            {
                UpperLimit = _UpperLimit48V;
                LowerLimit = _LowerLimit48V;
            }
            // Routes through t so the lambda holds no reference to this; the handler body is
            // empty.
            this._parent.PropertyChangedWeakSubscribe<EditPropertyVoltageRangeVM>(this, (t, s, e) => { t.property_PropertyChanged(s, e); });
        }

        private void property_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        public override IEnumerable<Base> PropertiesHandled()
        {
            return new Base[] { };
        }

        #region Property Observers

        public ViewModel.Text.TextVM UpperLimitLabel
        {
            // Built from a fixed string rather than a text key, as a new object on each read.
            get { return new ViewModel.Text.StringTextVM("Bus Monitor Threshold"); }
        }

        public CALVAVO.Model.Property.VoltageRange VoltageRange
        {
            get { return _voltageRange; }
        }

        public bool Is24VoltageMode
        {
            get { return _Is24VoltageModel; }
            set
            {
                if (_Is24VoltageModel != value)
                {
                    _Is24VoltageModel = value;
                    ((Model.Property.Boolean)this._parent.PropertyOwner.Is24VoltageModel).Value = _Is24VoltageModel;
                    if (_Is24VoltageModel == true)
                    {
                        UpperLimit = _UpperLimit24V;
                        LowerLimit = _LowerLimit24V;
                        // LowerValue is set before UpperValue. Each setter checks against the
                        // other, still-old value, so a default can be rejected on the first pass.
                        // For example, with an old upper value of 5, a new lower value of 7 fails
                        // the one-increment gap, so LowerValue is set again after UpperValue.
                        LowerValue = 7.0m;
                        UpperValue = 14.0m;
                        LowerValue = 7.0m;
                    }
                    else
                    {
                        UpperLimit = _UpperLimit48V;
                        LowerLimit = _LowerLimit48V;
                        // As in the 24 V branch, lower is set again after upper: with an increment
                        // of 1 and an old upper of 10, lower 11 is first rejected, upper 12 is
                        // accepted, and the second lower 11 then passes.
                        LowerValue = 11.0m;
                        UpperValue = 12.0m;
                        LowerValue = 11.0m;
                    }
                    RaisePropertyChanged("Is24VoltageMode");
                }
            }
        }

        public decimal UpperValue
        {
            get { return _voltageRange.Value.UpperValue; }
            set
            {
                // Example with increment 0.5, lower 7 and 24 V limits: 7.5 through 14 are
                // accepted, while 7.4 and 14.5 are dropped without notice.
                if (value >= LowerValue + Increment)  //should always be at least one increment greater than the Lower value
                {
                    if ((value <= _UpperLimit) && (value >= _LowerLimit)) //within range
                    {
                        _voltageRange.Value.UpperValue = value;
                        RaisePropertyChanged("UpperValue");
                    }
                }
            }
        }

        public decimal LowerValue
        {
            get { return _voltageRange.Value.LowerValue; }
            set
            {
                // Mirror of the upper check: with upper 14 and increment 0.5, values from 7 to
                // 13.5 are accepted in 24 V mode.
                if (value <= UpperValue - Increment)  //should always be at least one increment smaller than the Upper value
                {
                    if ((value <= _UpperLimit) && (value >= _LowerLimit)) //within range
                    {
                        _voltageRange.Value.LowerValue = value;
                        RaisePropertyChanged("LowerValue");
                    }
                }
            }
        }

        public decimal UpperLimit
        {
            get { return _UpperLimit; }
            set
            {
                // Changing a limit does not re-check the stored values, so they can lie outside
                // new limits until they are reset.
                _UpperLimit = value;
                RaisePropertyChanged("UpperLimit");
            }
        }

        public decimal LowerLimit
        {
            get { return _LowerLimit; }
            set
            {
                _LowerLimit = value;
                RaisePropertyChanged("LowerLimit");
            }
        }

        public decimal Increment
        {
            get
            {
                // The step size comes from the range property itself; both value setters use it as
                // the minimum gap between lower and upper.
                return _voltageRange.Increment;
            }
        }

        #endregion
    }
}
