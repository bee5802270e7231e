/*
 * Boolean property BOOLEAN_INPUT_ACTIVE_LOCKOUT starting true; CreateCopy moves _Value onto a new
 * default instance.
 */
namespace CALVAVO.Model.Property.Booleans
{
    using CALVAVO.Model.Common;

    public class InputActiveLockout : Boolean
    {
        public InputActiveLockout()
            : base(PropertyType.BOOLEAN_INPUT_ACTIVE_LOCKOUT, true)
        {
        }

        public override CALVAVO.Model.Property.Base CreateCopy()
        {
            return new InputActiveLockout { _Value = this._Value };
        }

    }
}
