using System.ComponentModel;

namespace CALVAVO.Model.Property
{
    /// <summary>
    /// A connection point of an element on the functional diagram. InputNode and OutputNode add
    /// the connections; this holds the limits, the direction and the visibility.
    /// </summary>
    public abstract class Node : Base, INotifyPropertyChanged
    {
        private readonly NodeDirection _NodeDirection;
        private readonly int _MinimumConnections;
        private readonly int _MaximumConnections;
        private readonly bool _IsCollapsible;
        private readonly bool _IsInvertible;
        private NodeVisibility _Visibility = NodeVisibility.Visible;
        private bool _IsFull;

        protected Node(PropertyType propertyType, NodeDirection nodeDirection, int minimumConnections, int maximumConnections, bool isCollapsible, bool isInvertible)
            : base(propertyType)
        {
            _NodeDirection = nodeDirection;
            _MinimumConnections = minimumConnections;
            _MaximumConnections = maximumConnections;
            _IsCollapsible = isCollapsible;
            _IsInvertible = isInvertible;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void FirePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public NodeDirection NodeDirection { get { return _NodeDirection; } }

        public int MinimumConnections { get { return _MinimumConnections; } }

        public int MaximumConnections { get { return _MaximumConnections; } }

        public bool IsCollapsible { get { return _IsCollapsible; } }

        public bool IsInvertible { get { return _IsInvertible; } }

        public NodeVisibility Visibility
        {
            get { return _Visibility; }
            set
            {
                if (_Visibility != value)
                {
                    _Visibility = value;
                    FirePropertyChanged("Visibility");
                }
            }
        }

        /// <summary>
        /// True when no further connection can be made to this node.
        /// </summary>
        public bool IsFull
        {
            get { return _IsFull; }
            protected set
            {
                if (_IsFull != value)
                {
                    _IsFull = value;
                    FirePropertyChanged("IsFull");
                }
            }
        }
    }
}
