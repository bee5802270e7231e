/*
 * Safety output delay property: a choice over every DelayType value, plus a TimeSpan delay held
 * between fixed limits and rounded to whole milliseconds when set, plus two off-delay settings.
 * Changes are announced through FirePropertyChanged, and each "Value" notification is echoed as
 * "DelayType". DoesValueMatch compares the choice, the delay and both off-delay settings but not
 * the limits; CreateCopy carries all of them.
 */
using System;
using System.Linq;
using CALVAVO.Model.Common;

namespace CALVAVO.Model.Property.Enumerations
{
    public class SafetyOutputDelay : ChoiceList<DelayType>, ITimeLimit
    {
        private readonly System.TimeSpan _LowerLimit;
        private readonly System.TimeSpan _UpperLimit;

        private System.TimeSpan _DelayValue = new TimeSpan(0);

        /// <summary>
        /// Starts at the enum's zero value; only the end logic has an explicit default.
        /// </summary>
        private OffDelayCancelType _OffDelayCancelType;

        private OffDelayEndLogicType _OffDelayEndLogicType = OffDelayEndLogicType.TURN_OUTPUT_OFF;


        /// <summary>
        /// Every declared DelayType value becomes a choice. The default delay is stored directly,
        /// so it is neither range-checked nor rounded the way values set through DelayValue are.
        /// </summary>
        public SafetyOutputDelay(TimeSpan lowerLimit, TimeSpan upperLimit, DelayType defaultDelayType, TimeSpan defaultDelayValue)
            : base(PropertyType.SAFETY_OUTPUT_DELAY, Enum.GetValues(typeof(DelayType)).OfType<DelayType>(), defaultDelayType)
        {

            this._LowerLimit = lowerLimit;
            this._UpperLimit = upperLimit;
            this._DelayValue = defaultDelayValue;

            // Echoes each base "Value" notification as "DelayType", because DelayType is only an
            // alias for base.Value.
            this.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "Value")
                {
                    FirePropertyChanged("DelayType");
                }
            };
        }

        public TimeSpan UpperLimit
        {
            get { return this._UpperLimit; }
        }

        public TimeSpan LowerLimit
        {
            get { return this._LowerLimit; }
        }


        public DelayType DelayType
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        public TimeSpan DelayValue
        {
            get { return this._DelayValue; }
            set
            {
                // Both limits are checked against the raw value before rounding; a value equal to
                // a limit is accepted.
                if (value < _LowerLimit)
                {
                    throw new ArgumentOutOfRangeException("value", "Time value below lower limit");
                }

                if (value > this._UpperLimit)
                {
                    throw new ArgumentOutOfRangeException("value", "Time value above upper limit");
                    
                }

                if (_DelayValue != value)
                {
             

                    // Rounds to the nearest Increment (1 ms = 10,000 ticks), and an exact half
                    // rounds down. For example, 12.6 ms is 126,000 ticks: 12 steps with 6,000 left
                    // over, which exceeds 5,000, so 13 ms is stored. 12.5 ms leaves exactly 5,000
                    // and stays at 12 ms.
                    Int64 steps = value.Ticks / ((ITimeLimit) this).Increment.Ticks;

                    if ((value.Ticks % ((ITimeLimit)this).Increment.Ticks) > (((ITimeLimit)this).Increment.Ticks / 2))
                    {
                        steps++;
                    }

                    this._DelayValue = new TimeSpan(steps * ((ITimeLimit)this).Increment.Ticks);
                    
                    // Raising "Value" also reaches the constructor's handler, which adds a
                    // "DelayType" notification.
                    FirePropertyChanged("DelayValue");
                    FirePropertyChanged("Value");
                }
            }
        }

        public OffDelayCancelType OffDelayCancelType
        {
            get
            {
                return _OffDelayCancelType;
            }
            set
            {
                if (value != this._OffDelayCancelType)
                {
                    this._OffDelayCancelType = value;
                    FirePropertyChanged("OffDelayCancelType");
                }
            }
        }

        public OffDelayEndLogicType OffDelayEndLogicType
        {
            get
            {
                return _OffDelayEndLogicType;
            }
            set
            {
                if (value != this._OffDelayEndLogicType)
                {
                    this._OffDelayEndLogicType   = value;
                    FirePropertyChanged("OffDelayEndLogicType");
                }
            }
        }



        /// <summary>
        /// A null or differently typed Other fails the is test and returns false; the limits are
        /// not compared.
        /// </summary>
        public override bool DoesValueMatch(Base Other)
        {
            if (!(Other is SafetyOutputDelay))
            {
                return false;
            }

            SafetyOutputDelay choicesListOther = Other as SafetyOutputDelay;

            if (choicesListOther.Value != Value)
            {
                return false;
            }
            if (choicesListOther._DelayValue != this._DelayValue)
            {
                return false;
            }
            if (choicesListOther._OffDelayCancelType != this._OffDelayCancelType)
            {
                return false;
            }
            if (choicesListOther._OffDelayEndLogicType != this._OffDelayEndLogicType)
            {
                return false;
            }

            return true;
        }

        public override CALVAVO.Model.Property.Base CreateCopy()
        {
            // The initializer overwrites the constructor's NONE choice and default delay, and its
            // right-hand members read from this instance. Value goes through the property setter,
            // while the delay and off-delay fields are assigned directly, bypassing rounding and
            // notifications.
            return new SafetyOutputDelay(this._LowerLimit, _UpperLimit, DelayType.NONE, _DelayValue) 
                                { 
                                    Value = Value, 
                                    _DelayValue = this._DelayValue,
                                    _OffDelayCancelType = this._OffDelayCancelType,
                                    _OffDelayEndLogicType = this._OffDelayEndLogicType
                                };
        }

        #region ITimeLimit Members

        TimeSpan ITimeLimit.Increment
        {
            // One millisecond, the step that DelayValue rounds to.
            get { return new TimeSpan(0, 0, 0, 0, 1); }
        }

        TimeSpan ITimeLimit.Value
        {
            // Routes the interface value through DelayValue, so limit checks and rounding also
            // apply to ITimeLimit callers.
            get { return DelayValue; }
            set { DelayValue = value; }
        }

        #endregion
    }
}
