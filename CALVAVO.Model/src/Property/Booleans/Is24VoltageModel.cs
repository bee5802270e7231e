/*
 * Boolean property BOOLEAN_IS24VOLTAGEMODEL defaulting to false through constructor chaining;
 * CreateCopy builds the default and then overwrites _Value.
 */
namespace CALVAVO.Model.Property.Booleans
{
    using CALVAVO.Model.Common;

    public class Is24VoltageModel : Boolean
    {
        public Is24VoltageModel()
            : this(false)
        {
        }

        public Is24VoltageModel(bool value)
            : base(PropertyType.BOOLEAN_IS24VOLTAGEMODEL, value)
        {
        }

        public override CALVAVO.Model.Property.Base CreateCopy()
        {
            return new Is24VoltageModel()
            {
                _Value = this._Value
            };
        }
    }
}
