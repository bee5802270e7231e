/*
 * Boolean property BOOLEAN_IS_PRESS_DUAL_PRESSURE starting false; CreateCopy carries only _Value
 * over to the new instance.
 */
namespace CALVAVO.Model.Property.Booleans
{
    using CALVAVO.Model.Common;

    public class IsPressDualPressure : Boolean
    {
        public IsPressDualPressure() :
            base(PropertyType.BOOLEAN_IS_PRESS_DUAL_PRESSURE, false)
        {
        }

        public override CALVAVO.Model.Property.Base CreateCopy()
        {
            return new IsPressDualPressure { _Value = this._Value };
        }
    }
}
