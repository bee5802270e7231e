namespace CALVAVO.Model.Property.Selections
{
    /// <summary>
    /// The safety output this safety output is linked to; null when it is not linked.
    /// </summary>
    public class LinkToSafetyOutput : Selection<Element.SafetyOutput>
    {
        public LinkToSafetyOutput()
            : base(PropertyType.SELECTION_LINK_TO_SAFETY_OUTPUT)
        {
        }

        public override Base CreateCopy()
        {
            return new LinkToSafetyOutput() { _Value = this._Value };
        }
    }
}
