/*
 * Boolean property BOOLEAN_HAS_ANALOG_INPUT that starts true when built without an argument;
 * CreateCopy starts from that default and overwrites _Value.
 */
namespace CALVAVO.Model.Property.Booleans
{
    using CALVAVO.Model.Common;

    public class HasAnalogInput : Boolean
    {
        public HasAnalogInput()
            : this(true)
        {
        }

        public HasAnalogInput(bool value)
            : base(PropertyType.BOOLEAN_HAS_ANALOG_INPUT, value)
        {
        }

        public override CALVAVO.Model.Property.Base CreateCopy()
        {
            return new HasAnalogInput()
            {
                _Value = this._Value
            };
        }
    }
}
