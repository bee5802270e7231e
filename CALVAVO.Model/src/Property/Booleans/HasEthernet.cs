/*
 * Boolean property BOOLEAN_HAS_ETHERNET starting true; a copy receives this instance's _Value and
 * nothing else.
 */
namespace CALVAVO.Model.Property.Booleans
{
    using CALVAVO.Model.Common;

    public class HasEthernet : Boolean
    {
        public HasEthernet() :
            base(PropertyType.BOOLEAN_HAS_ETHERNET, true)
        {

        }

        public override CALVAVO.Model.Property.Base CreateCopy()
        {
            return new HasEthernet { _Value = this._Value };
        }

    }
}
