/*
 * Declares the set, reset, reset-enable, jog, EDM, cancel-delay, latch-reset, fault-reset and
 * press-control TOS input nodes. Each fixes only its property type, its collapsibility and whether
 * it starts collapsed. Reset, reset enable and latch reset take collapsibility from the caller;
 * jog, EDM, cancel delay and fault reset are always collapsible and start collapsed; set and TOS
 * never are. Reset, reset enable and cancel delay also report false for ControlsOutput, and every
 * CreateCopy rebuilds the node from its limits and flags before calling Copy.
 */
namespace CALVAVO.Model.Property
{
    public class InputNodeSet : InputNode
    {
        /// <summary>
        /// Never collapsible, invertible or mutable, and this constructor leaves Visibility at the
        /// base default.
        /// </summary>
        public InputNodeSet(int minimumConnections, int maximumConnections)
            : base(PropertyType.NODE_INPUT_SET, minimumConnections, maximumConnections, false, false, false)
        {
        }

        public override Base CreateCopy()
        {
            InputNodeSet copy = new InputNodeSet(this.MinimumConnections, this.MaximumConnections);
            copy.Copy(this);
            return copy;
        }
    }

    public class InputNodeReset : InputNode
    {
        public InputNodeReset(int minimumConnections, int maximumConnections, bool isCollapsible)
            : base(PropertyType.NODE_INPUT_RESET, minimumConnections, maximumConnections, isCollapsible, false, false)
        {
            // Visibility follows the flag only here at construction; a copy built with the same
            // flag starts the same way before Copy runs.
            if (IsCollapsible)
            {
                Visibility = NodeVisibility.Collapsed;
            }
        }

        public override Base CreateCopy()
        {
            InputNodeReset copy = new InputNodeReset(this.MinimumConnections, this.MaximumConnections, this.IsCollapsible);
            copy.Copy(this);
            return copy;
        }

        /// <summary>
        /// Overrides the base value with a constant false, as reset enable and cancel delay also
        /// do.
        /// </summary>
        public override bool ControlsOutput { get { return false; } }
    }

    public class InputNodeResetEnable : InputNode
    {
        public InputNodeResetEnable(int minimumConnections, int maximumConnections, bool isCollapsible)
            : base(PropertyType.NODE_INPUT_RESET_ENABLE, minimumConnections, maximumConnections, isCollapsible, false, false)
        {
            if (IsCollapsible)
            {
                Visibility = NodeVisibility.Collapsed;
            }
        }

        public override Base CreateCopy()
        {
            InputNodeResetEnable copy = new InputNodeResetEnable(this.MinimumConnections, this.MaximumConnections, this.IsCollapsible);
            copy.Copy(this);
            return copy;
        }

        public override bool ControlsOutput { get { return false; } }
    }

    public class InputNodeJog : InputNode
    {
        /// <summary>
        /// Collapsible is fixed true in the base call, so neither this constructor nor CreateCopy
        /// needs a flag.
        /// </summary>
        public InputNodeJog(int minimumConnections, int maximumConnections)
            : base(PropertyType.NODE_INPUT_JOG, minimumConnections, maximumConnections, true, false, false)
        {
            // Starts collapsed unconditionally, matching the hard-coded collapsible flag.
            Visibility = NodeVisibility.Collapsed;            
        }

        public override Base CreateCopy()
        {
            InputNodeJog copy = new InputNodeJog(this.MinimumConnections, this.MaximumConnections);
            copy.Copy(this);
            return copy;            
        } 
    }

    public class InputNodeEDM : InputNode
    {
        public InputNodeEDM(int minimumConnections, int maximumConnections)
            : base(PropertyType.NODE_INPUT_EDM, minimumConnections, maximumConnections, true, false, false)
        {
            Visibility = NodeVisibility.Collapsed;
        }

        public override Base CreateCopy()
        {
            InputNodeEDM copy = new InputNodeEDM(this.MinimumConnections, this.MaximumConnections);
            copy.Copy(this);
            return copy;
        }
    }

    public class InputNodeCancelDelay : InputNode
    {
        public InputNodeCancelDelay(int minimumConnections, int maximumConnections)
            : base(PropertyType.NODE_INPUT_CANCEL_DELAY, minimumConnections, maximumConnections, true, false, false)
        {
            Visibility = NodeVisibility.Collapsed;
        }

        public override Base CreateCopy()
        {
            InputNodeCancelDelay copy = new InputNodeCancelDelay(this.MinimumConnections, this.MaximumConnections);
            copy.Copy(this);
            return copy;
        }

        /// <summary>
        /// Cancel delay likewise reports false instead of the base value.
        /// </summary>
        public override bool ControlsOutput { get { return false; } }
    }

    public class InputNodeLatchReset : InputNode
    {
        /// <summary>
        /// Follows the reset node's collapse rule but keeps the base ControlsOutput, unlike the
        /// reset and reset-enable nodes.
        /// </summary>
        public InputNodeLatchReset(int minimumConnections, int maximumConnections, bool isCollapsible)
            : base(PropertyType.NODE_INPUT_LATCH_RESET, minimumConnections, maximumConnections, isCollapsible, false, false)
        {
            if (IsCollapsible)
            {
                Visibility = NodeVisibility.Collapsed;
            }
        }

        public override Base CreateCopy()
        {
            InputNodeLatchReset copy = new InputNodeLatchReset(this.MinimumConnections, this.MaximumConnections, this.IsCollapsible);
            copy.Copy(this);
            return copy;
        } 
    }    
    public class InputNodeFaultReset : InputNode
    {
        public InputNodeFaultReset(int minimumConnections, int maximumConnections)
            : base(PropertyType.NODE_INPUT_FAULT_RESET, minimumConnections, maximumConnections, true, false, false)
        {
            // Always collapsible and collapsed, so CreateCopy passes only the limits.
            Visibility = NodeVisibility.Collapsed;
        }

        public override Base CreateCopy()
        {
            InputNodeFaultReset copy = new InputNodeFaultReset(this.MinimumConnections, this.MaximumConnections);
            copy.Copy(this);
            return copy;
        } 
    }
    public class InputNodePressControlTOS : InputNode
    {
        /// <summary>
        /// Never collapsible and not collapsed at construction, like the set node.
        /// </summary>
        public InputNodePressControlTOS(int minimumConnections, int maximumConnections)
            : base(PropertyType.NODE_INPUT_PRESS_CONTROL_TOS, minimumConnections, maximumConnections, false, false, false)
        {          
        }

        public override Base CreateCopy()
        {
            // Only the limits are passed because all three flags are fixed for this type.
            InputNodePressControlTOS copy = new InputNodePressControlTOS(this.MinimumConnections, this.MaximumConnections);
            copy.Copy(this);
            return copy;
        }
    }

}
