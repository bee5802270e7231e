/*
 * Bypass input node that is neither invertible nor mutable and starts collapsed when built as
 * collapsible. CreateCopy rebuilds it with the same limits and flag, then lets Copy carry over the
 * remaining state.
 */
namespace CALVAVO.Model.Property
{
    public class InputNodeBypass : InputNode
    {
        public InputNodeBypass(int minimumConnections, int maximumConnections, bool isCollapsible)
            : base(PropertyType.NODE_INPUT_BYPASS, minimumConnections, maximumConnections, isCollapsible, false, false)
        {
            if (IsCollapsible)
            {
                Visibility = NodeVisibility.Collapsed;
            }
        }

        public override Base CreateCopy()
        {
            InputNodeBypass copy = new InputNodeBypass(this.MinimumConnections, this.MaximumConnections, this.IsCollapsible);
            copy.Copy(this);
            return copy;
        } 
    }
}
