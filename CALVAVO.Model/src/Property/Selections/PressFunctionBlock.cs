namespace CALVAVO.Model.Property.Selections
{
    /// <summary>
    /// The press control function block a status output tracks.
    /// </summary>
    public class PressFunctionBlock : Selection<global::CALVAVO.Model.FunctionBlock.PressControl>
    {
        public PressFunctionBlock()
            : base(PropertyType.SELECTION_PRESS_FUNCTION_BLOCK)
        {
        }

        public override Base CreateCopy()
        {
            return new PressFunctionBlock() { _Value = this._Value };
        }
    }
}
