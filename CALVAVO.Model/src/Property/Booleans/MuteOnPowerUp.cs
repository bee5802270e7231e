/*
 * Boolean property BOOLEAN_MUTE_ON_POWER_UP starting false; CreateCopy transfers just _Value to a
 * new default instance.
 */
namespace CALVAVO.Model.Property.Booleans
{
    using CALVAVO.Model.Common;

    public class MuteOnPowerUp : Boolean
    {
        public MuteOnPowerUp() :
            base(PropertyType.BOOLEAN_MUTE_ON_POWER_UP, false)
        {
        }

        public override CALVAVO.Model.Property.Base CreateCopy()
        {
            return new MuteOnPowerUp { _Value = this._Value };
        }
    }
}
