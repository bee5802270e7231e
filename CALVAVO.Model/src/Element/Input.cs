namespace CALVAVO.Model.Element
{
    /// <summary>
    /// Base of the elements that feed the logic: safety, non-safety and virtual non-safety
    /// inputs.
    /// </summary>
    public abstract class Input : Base, IInputElement
    {
        protected Input(ElementType type, CategoryType category, Property.Owner initialProperties)
            : base(type, category, 1, initialProperties)
        {
        }

        public Input AsInputElement { get { return this; } }
    }
}
