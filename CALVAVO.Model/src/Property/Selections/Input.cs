namespace CALVAVO.Model.Property.Selections
{
    /// <summary>
    /// The input a status output tracks.
    /// </summary>
    public class Input : Selection<Element.Input>
    {
        public Input()
            : base(PropertyType.SELECTION_INPUT)
        {
        }

        public override Base CreateCopy()
        {
            return new Input() { _Value = this._Value };
        }
    }
}
