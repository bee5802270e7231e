/*
 * Boolean property BOOLEAN_IS_SINGLE_SIGNAL_INITIATION starting false; CreateCopy builds a default
 * instance and assigns it this instance's _Value.
 */
namespace CALVAVO.Model.Property.Booleans
{
    using CALVAVO.Model.Common;

    public class IsSingleSignalInitiation : Boolean
    {
        public IsSingleSignalInitiation() :
            base(PropertyType.BOOLEAN_IS_SINGLE_SIGNAL_INITIATION, false)
        {
        }

        public override CALVAVO.Model.Property.Base CreateCopy()
        {
            return new IsSingleSignalInitiation { _Value = this._Value };
        }
    }
}
