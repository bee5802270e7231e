/*
 * Primary input node whose collapsible and invertible flags both come from the caller. CreateCopy
 * passes both flags and the connection limits to a new node, then calls Copy for the remaining
 * state.
 */
namespace CALVAVO.Model.Property
{
    public class InputNodePrimary : InputNode
    {
        public InputNodePrimary(int minimumConnections, int maximumConnections, bool isCollapsible, bool isInvertible)
            : base(PropertyType.NODE_INPUT_PRIMARY, minimumConnections, maximumConnections, isCollapsible, isInvertible, false)
        {            
        }

        public override Base CreateCopy()
        {
            InputNodePrimary copy = new InputNodePrimary(this.MinimumConnections, this.MaximumConnections, this.IsCollapsible, this.IsInvertible);
            copy.Copy(this);
            return copy;            
        } 
    }
}
