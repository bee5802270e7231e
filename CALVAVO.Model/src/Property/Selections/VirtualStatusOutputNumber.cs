namespace CALVAVO.Model.Property.Selections
{
    /// <summary>
    /// Number of a virtual status output, from 0 to MAXIMUM_VIRTUAL_STATUS_OUTPUTS - 1.
    /// </summary>
    public class VirtualStatusOutputNumber : Selection<int>
    {
        public VirtualStatusOutputNumber()
            : base(PropertyType.SELECTION_VIRTUAL_STATUS_OUTPUT_NUMBER)
        {
        }

        public override Base CreateCopy()
        {
            return new VirtualStatusOutputNumber() { _Value = this._Value };
        }
    }
}
