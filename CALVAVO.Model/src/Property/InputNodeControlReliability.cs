/*
 * Declares two input node kinds, enabling device and ESRP, which differ only in property type and
 * initial visibility. The enabling-device node is never collapsible, while the ESRP node starts
 * collapsed when constructed as collapsible. Each CreateCopy rebuilds the node from the same
 * limits and flags before Copy transfers the rest.
 */
namespace CALVAVO.Model.Property
{
    public class InputNodeEnablingDevice : InputNode
    {
        public InputNodeEnablingDevice(int minimumConnections, int maximumConnections)
            : base(PropertyType.NODE_INPUT_ENABLING_DEVICE, minimumConnections, maximumConnections, false, false, false)
        {            
        }

        public override Base CreateCopy()
        {
            InputNodeEnablingDevice copy = new InputNodeEnablingDevice(this.MinimumConnections, this.MaximumConnections);
            copy.Copy(this);
            return copy;            
        } 
    }


    public class InputNodeESRP : InputNode
    {
        public InputNodeESRP(int minimumConnections, int maximumConnections, bool isCollapsible)
            : base(PropertyType.NODE_INPUT_ESRP, minimumConnections, maximumConnections, isCollapsible, false, false)
        {
            if (IsCollapsible)
            {
                Visibility = NodeVisibility.Collapsed;
            }
        }

        public override Base CreateCopy()
        {
            InputNodeESRP copy = new InputNodeESRP(this.MinimumConnections, this.MaximumConnections, this.IsCollapsible);
            copy.Copy(this);
            return copy;
        } 
    }
}
