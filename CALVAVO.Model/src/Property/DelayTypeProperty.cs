/*
 * A choice property over every DelayType enum value, starting at NONE, that also carries an
 * off-delay cancel type and an end-logic type. Every change to Value is announced a second time as
 * "DelayType", and matching and copying include both extra fields.
 */
using System;
using System.ComponentModel;
using System.Linq;

using CALVAVO.Common;

namespace CALVAVO.Model.Property
{
    public class DelayTypeProperty : ChoiceList<DelayType>
    {
        private OffDelayCancelType _OffDelayCancelType;
        /// <summary>
        /// End logic starts at TURN_OUTPUT_OFF, while the cancel type starts at its enum's default
        /// value.
        /// </summary>
        private OffDelayEndLogicType _OffDelayEndLogicType = OffDelayEndLogicType.TURN_OUTPUT_OFF;

        public DelayTypeProperty()
            : base(PropertyType.TIME_LIMIT_DELAY, Enum.GetValues(typeof(DelayType)).OfType<DelayType>(), DelayType.NONE)
        {
            // Runs after ChoiceList raises "Value", so subscribers receive both names for a single
            // change.
            this.PropertyChanged += delegate(object s, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == "Value")
                {
                    // change the name of the property to make it easier to distinguish the two
                    FirePropertyChanged("DelayType");
                }

                return;
            };

        }

        public override bool DoesValueMatch(Base Other)
        {
            if (!(Other is DelayTypeProperty)) return false;

            DelayTypeProperty other = Other as DelayTypeProperty;
            // Compares the enum values directly rather than the uppercased text that the base
            // class compares.
            if (other.Value != this.Value) return false;

            if (other._OffDelayCancelType != this._OffDelayCancelType) return false;
            if (other._OffDelayEndLogicType != this._OffDelayEndLogicType) return false;
            return true;
        }

        public override Base CreateCopy()
        {
            // The initializer assigns Value through the validating setter, so the copy's own relay
            // handler fires before the caller can subscribe.
            return new DelayTypeProperty()
            {
                Value = Value,
                _OffDelayCancelType = this._OffDelayCancelType,
                _OffDelayEndLogicType = this._OffDelayEndLogicType
            };
        }
    }
}
