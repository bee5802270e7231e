using CALVAVO.Model;

namespace CALVAVO.ViewModel
{
    /// <summary>
    /// The viewmodel that represents an ISD item.
    /// </summary>
    public class IsdItem : ViewModelBase
    {
        #region Fields

        private string _Name;
        private IsdNodeType _Type;
        private bool _On;
        private bool _Reset;
        private bool _Fault;
        private bool _Warning;
        private bool _Marginal;
        private bool _ActuatorDectected;
        private bool _Visible;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IsdItem"/> class.
        /// </summary>
        public IsdItem()
        {
            // Parameterless construction defaults to an actuator node with a null name and every
            // status flag false.
            _Type = IsdNodeType.Actuator;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IsdItem"/> class.
        /// </summary>
        /// <param name="name">The name of the ISD item.</param>
        /// <param name="type">The node type of the ISD item.</param>
        public IsdItem(string name, IsdNodeType type)
        {
            // The name is stored as given, with no null or empty check.
            _Name = name;
            _Type = type;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the ISD item.
        /// </summary>
        public string Name
        {
            get { return _Name; }
            // The lambda yields the property name for the notification, so a rename through
            // refactoring keeps it in step.
            set { Set(() => Name, ref _Name, value); }
        }

        /// <summary>
        /// Gets or sets the type of the ISD item.
        /// </summary>
        public IsdNodeType Type
        {
            get { return _Type; }
            set { Set(() => Type, ref _Type, value); }
        }

        /// <summary>
        /// Gets or sets whether the item is on.
        /// </summary>
        public bool On
        {
            get { return _On; }
            set
            {
                // Set compares old and new values and raises the On notification only when they
                // differ.
                Set(() => On, ref _On, value);
                // Raised on every assignment, even when Set leaves the value unchanged, so
                // bindings to OnOffReset re-read whenever On is written. The name is a plain
                // string and the compiler does not check it, so it must be updated by hand if
                // renamed.
                RaisePropertyChanged("OnOffReset");
            }
        }

        /// <summary>
        /// Gets or sets whether the item it to be reset.
        /// </summary>
        public bool Reset
        {
            get { return _Reset; }
            set { Set(() => Reset, ref _Reset, value); }
        }

        /// <summary>
        /// Gets or sets whether the item has faulted.
        /// </summary>
        public bool Fault
        {
            get { return _Fault; }
            set { Set(() => Fault, ref _Fault, value); }
        }

        /// <summary>
        /// Gets or sets whether the item is in a warning state.
        /// </summary>
        public bool Warning
        {
            get { return _Warning; }
            set { Set(() => Warning, ref _Warning, value); }
        }

        /// <summary>
        /// Gets or sets whether the item is in a marginal state.
        /// </summary>
        public bool Marginal
        {
            get { return _Marginal; }
            set { Set(() => Marginal, ref _Marginal, value); }
        }

        /// <summary>
        /// Gets or sets whether an actuator is detected on the ISD item.
        /// </summary>
        public bool ActuatorDetected
        {
            // The backing field's spelling differs, but the notification carries the property name
            // ActuatorDetected, which is what bindings use.
            get { return _ActuatorDectected; }
            set { Set(() => ActuatorDetected, ref _ActuatorDectected, value); }
        }

        /// <summary>
        /// Gets or sets whether the item is visible to the user.
        /// </summary>
        public bool Visible
        {
            get { return _Visible; }
            set { Set(() => Visible, ref _Visible, value); }
        }
        #endregion
    }
}
