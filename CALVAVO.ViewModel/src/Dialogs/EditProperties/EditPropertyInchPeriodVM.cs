using System;
using System.ComponentModel;
using CALVAVO.Model;
using CALVAVO.Model.Property;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    /// <summary>
    /// Time editor for the inch period. It is shown only while the press-control mode node is
    /// visible, and snaps values to the increment and duty-cycle limit.
    /// </summary>
    public class EditPropertyInchPeriodVM : EditPropertyTimeVM     // Not EditTimeVM because this one has conditional editing
    {
        public EditPropertyInchPeriodVM(EditPropertiesVM parent, ITimeLimit property, TextVM label)
            : base(parent, property, label)
        {
            var ob = (this.Parent.PropertyOwner.InchPeriod as INotifyPropertyChanged);
            CALVAVO.Common.WeakEvents.Extensions.PropertyChangedWeakSubscribe(
                ob,
                this,
                (t, s, e) =>
                {
                    t.PressControlModeProperties_Visible(s, e);
                });
            PressControlModeProperties_Visible(null, null);
        }

        private void PressControlModeProperties_Visible(Object sender, EventArgs e)
        {
            if (Parent.PropertyOwner.InputNodePressControlMode.Visibility == NodeVisibility.Visible)
            {
                Visible = true;
            }
            else
            {
                Visible = false;
            }
        }

        protected override void SetValue(TimeSpan newValue)
        {
            // A change smaller than one increment is widened to a full step, so a spinner nudge is
            // not rounded back to the old value.
            if (newValue > this._property.Value && (newValue - this._property.Value) < this._property.Increment)
            {
                newValue = this._property.Value + this._property.Increment;
            }
            else if (newValue < this._property.Value && (this._property.Value - newValue) < this._property.Increment)
            {
                newValue = this._property.Value - this._property.Increment;
            }

            // Round newValue so that it's an integer multiple of the set increment.
            long inc = this._property.Increment.Ticks;
            long increments = newValue.Ticks / inc; // Number of set increments in newValue, rounded down, e.g. 2.8 => 2
            // Round half down. Example: increment 50 ms, 1.125 s gives 22 steps with remainder 25
            // ms, which is not greater than 25, so the result is 1.100 s. At 1.130 s it becomes
            // 1.150 s.
            if ((newValue.Ticks % inc) > (inc / 2))    // In case newValue is closer to the next set increment, then bump it up.
                ++increments;
            newValue = new TimeSpan(increments * inc);

            // Inch period must be at least 100 ms more than inch duty time
            TimeSpan limitInchDutyCycle = Parent.PropertyOwner.InchDutyCycle.Value + new TimeSpan(0, 0, 0, 0, 100 * 1);

            // The upper limit is applied before the duty-cycle minimum. If the two conflict, the
            // minimum wins, even above UpperLimit and off the increment grid.
            if (newValue > this.UpperLimit)
                newValue = this.UpperLimit;
            if (newValue < limitInchDutyCycle)
                newValue = limitInchDutyCycle;

            this._property.Value = newValue;
        }
    }
}
