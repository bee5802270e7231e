/*
 * Boolean property of type BOOLEAN_DISABLETESTPULSE defaulting to false; CreateCopy builds a
 * default instance and copies only _Value across.
 */
namespace CALVAVO.Model.Property.Booleans
{
    using CALVAVO.Model.Common;

    public class DisableTestPulse : Boolean
    {
        public DisableTestPulse()
            : this(false)
        {
        }

        public DisableTestPulse(bool value)
            : base(PropertyType.BOOLEAN_DISABLETESTPULSE, value)
        {
        }

        public override CALVAVO.Model.Property.Base CreateCopy()
        {
            return new DisableTestPulse()
            {
                _Value = this._Value
            };
        }
    }
}
