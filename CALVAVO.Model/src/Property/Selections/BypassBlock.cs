namespace CALVAVO.Model.Property.Selections
{
    /// <summary>
    /// The bypass function block a status output tracks.
    /// </summary>
    public class BypassBlock : Selection<Element.FunctionBlock>
    {
        public BypassBlock()
            : base(PropertyType.SELECTION_BYPASS_BLOCK)
        {
        }

        public override Base CreateCopy()
        {
            return new BypassBlock() { _Value = this._Value };
        }
    }
}
