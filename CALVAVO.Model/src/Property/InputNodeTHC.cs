/*
 * THC input node whose mutable flag comes from the caller while collapsing and inversion stay off;
 * CreateCopy rebuilds it with the same limits and mutable flag, then calls Copy.
 */
namespace CALVAVO.Model.Property
{
    public class InputNodeTHC : InputNode
    {
        public InputNodeTHC(int minimumConnections, int maximumConnections, bool isMutable)
            : base(PropertyType.NODE_INPUT_THC, minimumConnections, maximumConnections, false, false, isMutable)
        {            
        }

        public override Base CreateCopy()
        {
            InputNodeTHC copy = new InputNodeTHC(this.MinimumConnections, this.MaximumConnections, this.IsMutable);
            copy.Copy(this);
            return copy;            
        } 
    }
}
