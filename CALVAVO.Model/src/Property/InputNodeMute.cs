/*
 * Declares three mute-related input nodes, none of them invertible or mutable. The first pair node
 * takes its collapsible flag from the caller, while the second pair node and the enable node are
 * always collapsible and always start collapsed. Each copy is rebuilt from its limits, plus the
 * flag for the first pair, before Copy transfers the rest.
 */
namespace CALVAVO.Model.Property
{
    public class InputNodeMutePair1 : InputNode
    {
        /// <summary>
        /// Unlike the other collapsible nodes, isCollapsible does not set Visibility here, so this
        /// node keeps the visibility the base constructor gives it.
        /// </summary>
        public InputNodeMutePair1(int minimumConnections, int maximumConnections, bool isCollapsible)
            : base(PropertyType.NODE_INPUT_MUTE_PAIR_1, minimumConnections, maximumConnections, isCollapsible, false, false)
        {            
        }

        public override Base CreateCopy()
        {
            InputNodeMutePair1 copy = new InputNodeMutePair1(this.MinimumConnections, this.MaximumConnections, this.IsCollapsible);
            copy.Copy(this);
            return copy;            
        } 
    }
    public class InputNodeMutePair2 : InputNode
    {
        public InputNodeMutePair2(int minimumConnections, int maximumConnections)
            : base(PropertyType.NODE_INPUT_MUTE_PAIR_2, minimumConnections, maximumConnections, true, false, false)
        {
            // Collapsible is hard-coded true in the base call, so starting collapsed is
            // unconditional.
            Visibility = NodeVisibility.Collapsed;
        }

        public override Base CreateCopy()
        {
            InputNodeMutePair2 copy = new InputNodeMutePair2(this.MinimumConnections, this.MaximumConnections);
            copy.Copy(this);
            return copy;            
        } 
    }
    public class InputNodeMuteEnable : InputNode
    {
        public InputNodeMuteEnable(int minimumConnections, int maximumConnections)
            : base(PropertyType.NODE_INPUT_MUTE_ENABLE, minimumConnections, maximumConnections, true, false, false)
        {
            Visibility = NodeVisibility.Collapsed;
        }

        public override Base CreateCopy()
        {
            InputNodeMuteEnable copy = new InputNodeMuteEnable(this.MinimumConnections, this.MaximumConnections);
            copy.Copy(this);
            return copy;            
        } 
    }
}
