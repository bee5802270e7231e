/*
 * Boolean property BOOLEAN_HAS_ISD starting true; CreateCopy duplicates only _Value onto a default
 * instance.
 */
namespace CALVAVO.Model.Property.Booleans
{
    using CALVAVO.Model.Common;

    public class HasIsd : Boolean
    {
        public HasIsd()
            : base(PropertyType.BOOLEAN_HAS_ISD, true)
        {

        }

        public override CALVAVO.Model.Property.Base CreateCopy()
        {
            return new HasIsd { _Value = this._Value };
        }
    }
}
