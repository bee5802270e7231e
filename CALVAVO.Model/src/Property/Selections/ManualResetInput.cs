namespace CALVAVO.Model.Property.Selections
{
    /// <summary>
    /// The manual reset input a status output tracks.
    /// </summary>
    public class ManualResetInput : Selection<global::CALVAVO.Model.NonSafetyInput.IManualReset>
    {
        public ManualResetInput()
            : base(PropertyType.SELECTION_MANUAL_RESET_INPUT)
        {
        }

        public override Base CreateCopy()
        {
            return new ManualResetInput() { _Value = this._Value };
        }
    }
}
