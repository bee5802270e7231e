namespace CALVAVO.Model.Property.Selections
{
    /// <summary>
    /// The module an element is placed in.
    /// </summary>
    public class Module : Selection<global::CALVAVO.Model.Module>
    {
        public Module()
            : base(PropertyType.SELECTION_MODULE)
        {
        }

        public override Base CreateCopy()
        {
            return new Module() { _Value = this._Value };
        }
    }
}
