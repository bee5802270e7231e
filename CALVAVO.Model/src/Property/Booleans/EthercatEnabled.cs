/*
 * Boolean property BOOLEAN_ETHERCAT_ENABLED defaulting to false; the parameterless constructor
 * chains to the bool one, and copies take only _Value.
 */
namespace CALVAVO.Model.Property.Booleans
{
    using CALVAVO.Model.Common;

    public class EthercatEnabled : Boolean
    {
        public EthercatEnabled() :
            this(false)
        {

        }

        public EthercatEnabled(bool value)
            : base(PropertyType.BOOLEAN_ETHERCAT_ENABLED, value)
        {

        }

        public override CALVAVO.Model.Property.Base CreateCopy()
        {
            return new EthercatEnabled { _Value = this._Value };
        }
    }
}
