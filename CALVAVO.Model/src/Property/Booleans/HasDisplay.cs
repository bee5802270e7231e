/*
 * Boolean property BOOLEAN_HAS_DISPLAY starting true; CreateCopy transfers only _Value to a new
 * default instance.
 */
namespace CALVAVO.Model.Property.Booleans
{
    using CALVAVO.Model.Common;
    using CALVAVO.Model.Element;

    public class HasDisplay : Boolean
    {
        public HasDisplay()
            : base(PropertyType.BOOLEAN_HAS_DISPLAY, true)
        {

        }
        
        public override CALVAVO.Model.Property.Base CreateCopy()
        {
            return new HasDisplay { _Value = this._Value };
        }
    }
}
