using System;
using System.ComponentModel;

namespace CALVAVO.Model.Property
{
    /// <summary>
    /// A time value kept between a lower and an upper limit. Increment is the step offered to
    /// editors.
    /// </summary>
    public abstract class TimeLimit : Base, ITimeLimit, INotifyPropertyChanged
    {
        private readonly TimeSpan _LowerLimit;
        private readonly TimeSpan _UpperLimit;
        private readonly TimeSpan _Increment;
        protected TimeSpan _Value;

        protected TimeLimit(PropertyType type, TimeSpan lowerLimit, TimeSpan upperLimit, TimeSpan defaultValue, TimeSpan increment)
            : base(type)
        {
            _LowerLimit = lowerLimit;
            _UpperLimit = upperLimit;
            // The default value is not checked against the limits, unlike values set later through
            // Value.
            _Value = defaultValue;
            // Increment is not enforced: Value accepts any value within the limits, even one off
            // the step.
            _Increment = increment;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public TimeSpan LowerLimit { get { return _LowerLimit; } }

        public TimeSpan UpperLimit { get { return _UpperLimit; } }

        public TimeSpan Increment { get { return _Increment; } }

        /// <summary>
        /// A value outside the limits throws; an unchanged value raises no event.
        /// </summary>
        public TimeSpan Value
        {
            get { return _Value; }
            set
            {
                // Both limits are inclusive: a value equal to LowerLimit or UpperLimit is
                // accepted.
                if (value < _LowerLimit)
                {
                    throw new ArgumentOutOfRangeException("value", "Time value below lower limit");
                }
                if (value > _UpperLimit)
                {
                    throw new ArgumentOutOfRangeException("value", "Time value above upper limit");
                }
                if (_Value != value)
                {
                    _Value = value;
                    RaisePropertyChanged("Value");
                }
            }
        }

        public override bool DoesValueMatch(Base Other)
        {
            TimeLimit other = Other as TimeLimit;
            // Only Type and value decide a match; the limits and the increment are ignored.
            return other != null && other.Type == this.Type && other._Value == this._Value;
        }
    }
}
