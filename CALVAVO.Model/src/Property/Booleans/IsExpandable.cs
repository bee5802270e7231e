/*
 * Boolean property BOOLEAN_IS_EXPANDABLE starting true; a copy keeps this instance's _Value and
 * nothing else.
 */
namespace CALVAVO.Model.Property.Booleans
{
    using CALVAVO.Model.Common;

    public class IsExpandable : Boolean
    {
        public IsExpandable()
            : base(PropertyType.BOOLEAN_IS_EXPANDABLE, true)
        {

        }

        public override CALVAVO.Model.Property.Base CreateCopy()
        {
            return new IsExpandable { _Value = this._Value };
        }
    }
}
