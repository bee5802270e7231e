namespace CALVAVO.Model.Element
{
    /// <summary>
    /// A safety output (solid-state or relay) of a module. A solid-state output whose terminals
    /// another output has taken is not available, and so not used.
    /// </summary>
    public abstract class SafetyOutput : Base, IPhysicalElement
    {
        private readonly Module _ParentModule;
        private readonly Terminals.User _TerminalUser = new Terminals.User();
        private bool _IsAvailable = true;

        protected SafetyOutput(ElementType type, Module parentModule, Property.Owner initialProperties)
            : base(type, CategoryType.SAFETY_OUTPUT, 1, initialProperties)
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

        public bool IsAvailable
        {
            get { return _IsAvailable; }
            set
            {
                if (_IsAvailable != value)
                {
                    _IsAvailable = value;
                    FirePropertyChanged("IsAvailable");
                    FirePropertyChanged("IsUsed");
                }
            }
        }

        public bool IsUsed { get { return _IsAvailable; } }
    }
}
