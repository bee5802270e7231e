namespace CALVAVO.Model.Element
{
    /// <summary>
    /// Base of the function and logic blocks of the functional diagram.
    /// </summary>
    public abstract class Block : Base
    {
        protected Block(ElementType type, CategoryType category, int gridRowHeight, Property.Owner initialProperties)
            : base(type, category, gridRowHeight, initialProperties)
        {
        }
    }
}
