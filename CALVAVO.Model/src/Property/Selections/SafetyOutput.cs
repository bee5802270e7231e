namespace CALVAVO.Model.Property.Selections
{
    /// <summary>
    /// The safety output a status output tracks.
    /// </summary>
    public class SafetyOutput : Selection<Element.SafetyOutput>
    {
        public SafetyOutput()
            : base(PropertyType.SELECTION_SAFETY_OUTPUT)
        {
        }

        public override Base CreateCopy()
        {
            return new SafetyOutput() { _Value = this._Value };
        }
    }
}
