namespace CALVAVO.Model.Property
{
    /// <summary>
    /// Run input of a Mode function block.
    /// </summary>
    public class InputNodeModeRun : InputNode
    {
        /// <summary>
        /// Never collapsible; all three node flags are fixed false.
        /// </summary>
        public InputNodeModeRun(int minimumConnections, int maximumConnections)
            : base(PropertyType.NODE_INPUT_MODE_RUN, minimumConnections, maximumConnections, false, false, false)
        {
        }

        public override Base CreateCopy()
        {
            // Only the connection limits go through the constructor; Copy(this) is applied to the
            // new node afterwards.
            InputNodeModeRun copy = new InputNodeModeRun(this.MinimumConnections, this.MaximumConnections);
            copy.Copy(this);
            return copy;
        }
    }

    /// <summary>
    /// Inch up input of a Mode function block.
    /// </summary>
    public class InputNodeModeInchUp : InputNode
    {
        /// <summary>
        /// Never collapsible; all three node flags are fixed false.
        /// </summary>
        public InputNodeModeInchUp(int minimumConnections, int maximumConnections)
            : base(PropertyType.NODE_INPUT_MODE_INCH_UP, minimumConnections, maximumConnections, false, false, false)
        {
        }

        public override Base CreateCopy()
        {
            InputNodeModeInchUp copy = new InputNodeModeInchUp(this.MinimumConnections, this.MaximumConnections);
            copy.Copy(this);
            return copy;
        }
    }

    /// <summary>
    /// Inch down input of a Mode function block.
    /// </summary>
    public class InputNodeModeInchDown : InputNode
    {
        /// <summary>
        /// Never collapsible; all three node flags are fixed false.
        /// </summary>
        public InputNodeModeInchDown(int minimumConnections, int maximumConnections)
            : base(PropertyType.NODE_INPUT_MODE_INCH_DOWN, minimumConnections, maximumConnections, false, false, false)
        {
        }

        public override Base CreateCopy()
        {
            InputNodeModeInchDown copy = new InputNodeModeInchDown(this.MinimumConnections, this.MaximumConnections);
            copy.Copy(this);
            return copy;
        }
    }
}
