/*
 * Boolean property BOOLEAN_MANUAL_UPSTROKE_SETTING starting true; CreateCopy copies only _Value
 * into a fresh default instance.
 */
namespace CALVAVO.Model.Property.Booleans
{
    using CALVAVO.Model.Common;

    public class ManualUpstrokeSetting : Boolean
    {
        public ManualUpstrokeSetting()
            : base(PropertyType.BOOLEAN_MANUAL_UPSTROKE_SETTING, true)
        {

        }

        public override CALVAVO.Model.Property.Base CreateCopy()
        {
            return new ManualUpstrokeSetting { _Value = this._Value };
        }
    }
}
