using CALVAVO.Model.Element;

namespace CALVAVO.Model.LadderLogic
{
    /// <summary>
    /// Base of everything drawn on a ladder logic rung. Parent is the model element the item
    /// stands for (null for pure wiring such as branches), TextID the label shown with it.
    /// </summary>
    public abstract class Element
    {
        protected string _TextID;
        private readonly Base _Parent;

        protected Element(Base parent)
        {
            _Parent = parent;
        }

        public Base Parent
        {
            get { return _Parent; }
        }

        public string TextID
        {
            get { return _TextID; }
        }

        /// <summary>
        /// Number of grid columns the item takes; one unless it holds other rungs.
        /// </summary>
        public virtual int GridWidths
        {
            get { return 1; }
        }
    }
}
