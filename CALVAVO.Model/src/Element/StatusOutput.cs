namespace CALVAVO.Model.Element
{
    /// <summary>
    /// A status output wired to module terminals; it reports the state of another element.
    /// </summary>
    public abstract class StatusOutput : Base, IPhysicalElement
    {
        private readonly Module _ParentModule;
        private readonly Terminals.User _TerminalUser = new Terminals.User();

        protected StatusOutput(ElementType type, Module parentModule, Property.Owner initialProperties)
            : base(type, CategoryType.STATUS_OUTPUT, 1, initialProperties)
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
