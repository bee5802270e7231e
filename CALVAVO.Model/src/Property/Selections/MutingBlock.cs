namespace CALVAVO.Model.Property.Selections
{
    /// <summary>
    /// The muting function block a status output tracks.
    /// </summary>
    public class MutingBlock : Selection<Element.FunctionBlock>
    {
        public MutingBlock()
            : base(PropertyType.SELECTION_MUTING_BLOCK)
        {
        }

        public override Base CreateCopy()
        {
            return new MutingBlock() { _Value = this._Value };
        }
    }
}
