namespace CALVAVO.Model.Property.Selections
{
    /// <summary>
    /// The function block a status output tracks.
    /// </summary>
    public class FunctionBlock : Selection<Element.Block>
    {
        public FunctionBlock()
            : base(PropertyType.SELECTION_FUNCTION_BLOCK)
        {
        }

        public override Base CreateCopy()
        {
            return new FunctionBlock() { _Value = this._Value };
        }
    }
}
