/*
 * Boolean property of type BOOLEAN_ENABLE_STARTUP_TEST, false unless a start value is given;
 * CreateCopy carries only _Value over to a fresh instance.
 */
namespace CALVAVO.Model.Property.Booleans
{
    using CALVAVO.Model.Common;

    public class EnableStartupTest : Boolean
    {
        public EnableStartupTest() 
            : base(PropertyType.BOOLEAN_ENABLE_STARTUP_TEST, false)
        {
        }
        public EnableStartupTest(bool initialValue) 
            : base(PropertyType.BOOLEAN_ENABLE_STARTUP_TEST, initialValue)
        {
        }
        public override CALVAVO.Model.Property.Base CreateCopy()
        {
            return new EnableStartupTest { _Value = this._Value };
        }
    }
}
