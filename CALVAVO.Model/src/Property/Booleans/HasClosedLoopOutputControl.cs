/*
 * Boolean property BOOLEAN_HAS_CLOSED_LOOP_OUTPUT_CONTROL with a fixed true default; CreateCopy
 * copies _Value into a new default instance.
 */
namespace CALVAVO.Model.Property.Booleans
{
    using CALVAVO.Model.Common;
    using CALVAVO.Model.Element;

    public class HasClosedLoopOutputControl : Boolean
    {
        public HasClosedLoopOutputControl()
            : base(PropertyType.BOOLEAN_HAS_CLOSED_LOOP_OUTPUT_CONTROL, true)
        {

        }
        
        public override CALVAVO.Model.Property.Base CreateCopy()
        {
            return new HasClosedLoopOutputControl { _Value = this._Value };
        }
    }
}
