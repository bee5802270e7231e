/*
 * Holds a property value as a decimal lower and upper bound, with both bounds defaulting to zero
 * and the type defaulting to VALUE_RANGE when not given.
 */
namespace CALVAVO.Model.Property
{
    public class ValueRange : Base
    {
        public decimal UpperValue { get; set; }
        public decimal LowerValue { get; set; }

        public ValueRange() : this(PropertyType.VALUE_RANGE, 0, 0)
        {
        }

        public ValueRange(PropertyType type) : this(type, 0, 0)
        {
        }
        public ValueRange(decimal lowerValue, decimal upperValue) : this(PropertyType.VALUE_RANGE, lowerValue, upperValue)
        {
        }
        public ValueRange(PropertyType type, decimal lowerValue, decimal upperValue) : base(type)
        {
            LowerValue = lowerValue;
            UpperValue = upperValue;
        }


        /// <summary>
        /// Matches only another ValueRange with equal bounds; the property type is not compared, so
        /// ranges of different types with the same bounds match.
        /// </summary>
        public override bool DoesValueMatch(Base Other)
        {
            return Other is ValueRange && LowerValue == ((ValueRange)Other).LowerValue && UpperValue == ((ValueRange)Other).UpperValue;
        }

        public override Base CreateCopy()
        {
            // The copy keeps the type as well as both bounds.
            return new ValueRange(Type, LowerValue, UpperValue);
        }
    }
}
