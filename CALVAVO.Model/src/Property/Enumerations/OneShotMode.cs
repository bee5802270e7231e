using System;
using System.Linq;

namespace CALVAVO.Model.Property.Enumerations
{
    /// <summary>
    /// One-shot mode choice plus its pulse time, kept between fixed limits and rounded to a 1 ms
    /// step, and what cancels the pulse.
    /// </summary>
    public class OneShotMode : ChoiceList<OneShotType>, ITimeLimit
    {
        private readonly TimeSpan _LowerLimit;
        private readonly TimeSpan _UpperLimit;
        private TimeSpan _DelayValue;
        private OneShotCancelType _OneShotCancelTypeValue;

        /// <summary>
        /// Every OneShotType is offered, starting at NORMAL. defaultDelayValue is stored as given.
        /// </summary>
        public OneShotMode(TimeSpan lowerLimit, TimeSpan upperLimit, TimeSpan defaultDelayValue)
            : base(PropertyType.ENUMERATION_ONESHOT_MODE, Enum.GetValues(typeof(OneShotType)).OfType<OneShotType>(), OneShotType.NORMAL)
        {
            // The limits are fixed for the life of the property; only the delay and the choices
            // change.
            _LowerLimit = lowerLimit;
            _UpperLimit = upperLimit;
            _DelayValue = defaultDelayValue;

            // OneShotModeType wraps base.Value, so a change to Value is also raised under
            // OneShotModeType for anything bound to that name.
            this.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "Value")
                {
                    FirePropertyChanged("OneShotModeType");
                }
            };
        }

        public TimeSpan LowerLimit { get { return _LowerLimit; } }

        public TimeSpan UpperLimit { get { return _UpperLimit; } }

        public OneShotType OneShotModeType
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        public TimeSpan DelayValue
        {
            get { return _DelayValue; }
            set
            {
                // Both limits are inclusive; an out-of-range value leaves the stored delay
                // unchanged.
                if (value < _LowerLimit)
                {
                    throw new ArgumentOutOfRangeException("value", "Time value below lower limit");
                }
                if (value > _UpperLimit)
                {
                    throw new ArgumentOutOfRangeException("value", "Time value above upper limit");
                }
                // Rounded to the nearest whole millisecond; an exact half rounds down.
                long increment = ((ITimeLimit)this).Increment.Ticks;
                // Increment is 10,000 ticks. 2.5 ms is 25,000 ticks: 2 steps, remainder 5,000 is
                // not above 5,000, so 2 ms; 2.6 ms gives remainder 6,000 and 3 ms.
                long steps = value.Ticks / increment;
                if ((value.Ticks % increment) > (increment / 2))
                {
                    steps++;
                }
                TimeSpan rounded = new TimeSpan(steps * increment);
                // The event fires only when the rounded value differs; setting 2.4 ms while 2 ms
                // is stored is silent.
                if (_DelayValue != rounded)
                {
                    _DelayValue = rounded;
                    FirePropertyChanged("DelayValue");
                }
            }
        }

        public OneShotCancelType OneShotCancelTypeValue
        {
            get { return _OneShotCancelTypeValue; }
            set
            {
                if (_OneShotCancelTypeValue != value)
                {
                    _OneShotCancelTypeValue = value;
                    FirePropertyChanged("OneShotCancelTypeValue");
                }
            }
        }

        public override bool DoesValueMatch(Base Other)
        {
            OneShotMode other = Other as OneShotMode;
            // The limits are not compared; only the choice, the delay and the cancel type decide a
            // match.
            return other != null
                && other.Value == Value
                && other._DelayValue == _DelayValue
                && other._OneShotCancelTypeValue == _OneShotCancelTypeValue;
        }

        public override CALVAVO.Model.Property.Base CreateCopy()
        {
            // The constructor stores the delay as given and the initializer writes the fields
            // directly, so the copy skips the limit check, the rounding and every change event.
            return new OneShotMode(_LowerLimit, _UpperLimit, _DelayValue)
            {
                _Value = _Value,
                _OneShotCancelTypeValue = _OneShotCancelTypeValue
            };
        }

        TimeSpan ITimeLimit.Increment
        {
            // One millisecond, the rounding step used by DelayValue.
            get { return new TimeSpan(0, 0, 0, 0, 1); }
        }

        TimeSpan ITimeLimit.Value
        {
            // Access through the interface goes through DelayValue, so the limit check and
            // rounding still apply.
            get { return DelayValue; }
            set { DelayValue = value; }
        }
    }
}
