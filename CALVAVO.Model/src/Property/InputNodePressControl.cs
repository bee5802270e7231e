namespace CALVAVO.Model.Property
{
    /// <summary>
    /// Press control BOS input. It is never collapsible and stays visible.
    /// </summary>
    public class InputNodePressControlBOS : InputNode
    {
        /// <summary>
        /// All three node flags are fixed false, so no caller can make this node collapsible.
        /// </summary>
        public InputNodePressControlBOS(int minimumConnections, int maximumConnections)
            : base(PropertyType.NODE_INPUT_PRESS_CONTROL_BOS, minimumConnections, maximumConnections, false, false, false)
        {
        }

        public override Base CreateCopy()
        {
            InputNodePressControlBOS copy = new InputNodePressControlBOS(this.MinimumConnections, this.MaximumConnections);
            copy.Copy(this);
            return copy;
        }
    }

    /// <summary>
    /// Press control mode input; fed by a Mode function block. Collapsible with no required connection, it starts collapsed.
    /// </summary>
    public class InputNodePressControlMode : InputNode
    {
        /// <summary>
        /// Collapsibility is chosen by the caller; the other two node flags are fixed false.
        /// </summary>
        public InputNodePressControlMode(int minimumConnections, int maximumConnections, bool isCollapsible)
            : base(PropertyType.NODE_INPUT_PRESS_CONTROL_MODE, minimumConnections, maximumConnections, isCollapsible, false, false)
        {
        }

        public override Base CreateCopy()
        {
            // IsCollapsible is passed back into the constructor so the copy keeps the caller's
            // choice; Copy(this) then applies to the new node.
            InputNodePressControlMode copy = new InputNodePressControlMode(this.MinimumConnections, this.MaximumConnections, this.IsCollapsible);
            copy.Copy(this);
            return copy;
        }
    }

    /// <summary>
    /// Press control inputs input; fed by a press control inputs function block. Collapsible with no required connection, it starts collapsed.
    /// </summary>
    public class InputNodePressControlInputs : InputNode
    {
        public InputNodePressControlInputs(int minimumConnections, int maximumConnections, bool isCollapsible)
            : base(PropertyType.NODE_INPUT_PRESS_CONTROL_INPUTS, minimumConnections, maximumConnections, isCollapsible, false, false)
        {
        }

        public override Base CreateCopy()
        {
            // IsCollapsible is passed back into the constructor so the copy keeps the caller's
            // choice.
            InputNodePressControlInputs copy = new InputNodePressControlInputs(this.MinimumConnections, this.MaximumConnections, this.IsCollapsible);
            copy.Copy(this);
            return copy;
        }
    }

    /// <summary>
    /// Press control PIP input.
    /// </summary>
    public class InputNodePressControlPIP : InputNode
    {
        /// <summary>
        /// Collapsibility is chosen by the caller; the other two node flags are fixed false.
        /// </summary>
        public InputNodePressControlPIP(int minimumConnections, int maximumConnections, bool isCollapsible)
            : base(PropertyType.NODE_INPUT_PRESS_CONTROL_PIP, minimumConnections, maximumConnections, isCollapsible, false, false)
        {
        }

        public override Base CreateCopy()
        {
            InputNodePressControlPIP copy = new InputNodePressControlPIP(this.MinimumConnections, this.MaximumConnections, this.IsCollapsible);
            copy.Copy(this);
            return copy;
        }
    }

    /// <summary>
    /// Press control SQS input.
    /// </summary>
    public class InputNodePressControlSQS : InputNode
    {
        /// <summary>
        /// Collapsibility is chosen by the caller; the other two node flags are fixed false.
        /// </summary>
        public InputNodePressControlSQS(int minimumConnections, int maximumConnections, bool isCollapsible)
            : base(PropertyType.NODE_INPUT_PRESS_CONTROL_SQS, minimumConnections, maximumConnections, isCollapsible, false, false)
        {
        }

        public override Base CreateCopy()
        {
            InputNodePressControlSQS copy = new InputNodePressControlSQS(this.MinimumConnections, this.MaximumConnections, this.IsCollapsible);
            copy.Copy(this);
            return copy;
        }
    }

    /// <summary>
    /// Press control mutable safety input; its sources may be muted.
    /// </summary>
    public class InputNodePressControlMutableSafety : InputNode
    {
        /// <summary>
        /// The last node flag is true here and false on every other node in these files.
        /// </summary>
        public InputNodePressControlMutableSafety(int minimumConnections, int maximumConnections, bool isCollapsible)
            : base(PropertyType.NODE_INPUT_PRESS_CONTROL_MUTSAFETY, minimumConnections, maximumConnections, isCollapsible, false, true)
        {
        }

        public override Base CreateCopy()
        {
            // The copy is built through this class's constructor, so the last flag stays true on
            // it.
            InputNodePressControlMutableSafety copy = new InputNodePressControlMutableSafety(this.MinimumConnections, this.MaximumConnections, this.IsCollapsible);
            copy.Copy(this);
            return copy;
        }
    }

    /// <summary>
    /// Press control foot pedal input.
    /// </summary>
    public class InputNodePressControlFootPedal : InputNode
    {
        /// <summary>
        /// Foot pedal, pressure and mute sensor inputs take no collapsible argument; all three
        /// flags are fixed false.
        /// </summary>
        public InputNodePressControlFootPedal(int minimumConnections, int maximumConnections)
            : base(PropertyType.NODE_INPUT_PRESS_CONTROL_FOOTPEDAL, minimumConnections, maximumConnections, false, false, false)
        {
        }

        public override Base CreateCopy()
        {
            InputNodePressControlFootPedal copy = new InputNodePressControlFootPedal(this.MinimumConnections, this.MaximumConnections);
            copy.Copy(this);
            return copy;
        }
    }

    /// <summary>
    /// Press control pressure input.
    /// </summary>
    public class InputNodePressControlPressure : InputNode
    {
        /// <summary>
        /// All three node flags are fixed false.
        /// </summary>
        public InputNodePressControlPressure(int minimumConnections, int maximumConnections)
            : base(PropertyType.NODE_INPUT_PRESS_CONTROL_PRESSURE, minimumConnections, maximumConnections, false, false, false)
        {
        }

        public override Base CreateCopy()
        {
            InputNodePressControlPressure copy = new InputNodePressControlPressure(this.MinimumConnections, this.MaximumConnections);
            copy.Copy(this);
            return copy;
        }
    }

    /// <summary>
    /// Press control mute sensor input.
    /// </summary>
    public class InputNodePressControlMuteSensor : InputNode
    {
        /// <summary>
        /// All three node flags are fixed false.
        /// </summary>
        public InputNodePressControlMuteSensor(int minimumConnections, int maximumConnections)
            : base(PropertyType.NODE_INPUT_PRESS_CONTROL_MUTE_SENSOR, minimumConnections, maximumConnections, false, false, false)
        {
        }

        public override Base CreateCopy()
        {
            InputNodePressControlMuteSensor copy = new InputNodePressControlMuteSensor(this.MinimumConnections, this.MaximumConnections);
            copy.Copy(this);
            return copy;
        }
    }
}
