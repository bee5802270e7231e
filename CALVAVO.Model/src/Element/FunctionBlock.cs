namespace CALVAVO.Model.Element
{
    /// <summary>
    /// A function block (delay, muting, bypass, press control and so on).
    /// </summary>
    public abstract class FunctionBlock : Block
    {
        protected FunctionBlock(ElementType type, int gridRowHeight, Property.Owner initialProperties)
            : base(type, CategoryType.FUNCTION_BLOCK, gridRowHeight, initialProperties)
        {
        }
    }
}
