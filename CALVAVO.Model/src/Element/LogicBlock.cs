namespace CALVAVO.Model.Element
{
    /// <summary>
    /// A logic gate or flip-flop.
    /// </summary>
    public abstract class LogicBlock : Block
    {
        protected LogicBlock(ElementType type, int gridRowHeight, Property.Owner initialProperties)
            : base(type, CategoryType.LOGIC_BLOCK, gridRowHeight, initialProperties)
        {
        }
    }
}
