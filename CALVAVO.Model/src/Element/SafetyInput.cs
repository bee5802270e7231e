namespace CALVAVO.Model.Element
{
    /// <summary>
    /// A safety input wired to module terminals.
    /// </summary>
    public abstract class SafetyInput : Input, IPhysicalElement
    {
        private readonly Module _ParentModule;
        private readonly Terminals.User _TerminalUser = new Terminals.User();

        protected SafetyInput(ElementType type, Module parentModule, Property.Owner initialProperties)
            : base(type, CategoryType.SAFETY_INPUT, initialProperties)
        {
            _ParentModule = parentModule;
        }

        /// <summary>
        /// The module the element's Module property names; the module it was created in when it
        /// has none.
        /// </summary>
        public Module ParentModule
        {
            get { return (Properties.Module != null && Properties.Module.Value != null) ? Properties.Module.Value : _ParentModule; }
        }

        public Terminals.User TerminalUser { get { return _TerminalUser; } }
    }
}
