namespace CALVAVO.Model.Property
{
    /// <summary>
    /// A voltage window (Value, lower and upper threshold) inside fixed Limits, edited in steps
    /// of Increment volts.
    /// </summary>
    public class VoltageRange : Base
    {
        private readonly ValueRange _Limits;
        private readonly decimal _Increment;
        private ValueRange _Value;

        public VoltageRange(ValueRange limits, ValueRange initialValue, decimal increment)
            : base(PropertyType.VOLTAGE_RANGE)
        {
            _Limits = limits;
            _Value = initialValue;
            _Increment = increment;
        }

        public ValueRange Limits { get { return _Limits; } }

        public decimal Increment { get { return _Increment; } }

        public ValueRange Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        public override bool DoesValueMatch(Base Other)
        {
            VoltageRange other = Other as VoltageRange;
            return other != null && _Value.DoesValueMatch(other._Value);
        }

        /// <summary>
        /// The copy gets its own window, so edits to it leave this one alone.
        /// </summary>
        public override Base CreateCopy()
        {
            return new VoltageRange(_Limits, (ValueRange)_Value.CreateCopy(), _Increment);
        }
    }
}
