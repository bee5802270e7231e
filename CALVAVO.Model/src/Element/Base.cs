using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALVAVO.Common.WeakEvents;

namespace CALVAVO.Model.Element
{
    /// <summary>
    /// Base of every configuration element: inputs, outputs and blocks. An element owns its
    /// properties (the owner's Parent points back here), raises Updated when the project changes
    /// it, and walks the functional diagram through its input and output nodes.
    /// </summary>
    public abstract class Base : IBase, IComparable<Base>
    {
        private readonly ElementType _Type;
        private readonly CategoryType _Category;
        private readonly int _GridRowHeight;
        private readonly Property.Owner _Properties;

        protected Base(ElementType type, CategoryType category, int gridRowHeight, Property.Owner initialProperties)
        {
            if (initialProperties == null)
            {
                throw new ArgumentNullException("initialProperties");
            }
            _Type = type;
            _Category = category;
            _GridRowHeight = gridRowHeight;
            _Properties = initialProperties;
            _Properties.Parent = this;
        }

        public event EventHandler<EventArgs> Updated;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Allows subscribing to Updated by delegate pair, such as for weak event handling.
        /// </summary>
        public static EventInfo<Base, EventHandler<EventArgs>> UpdatedEventInfo = new EventInfo<Base, EventHandler<EventArgs>>(
            (Base b, EventHandler<EventArgs> eh) => b.Updated += eh,
            (Base b, EventHandler<EventArgs> eh) => b.Updated -= eh);

        public Base AsElementBase { get { return this; } }

        public ElementType Type { get { return _Type; } }

        public CategoryType Category { get { return _Category; } }

        public Property.Owner Properties { get { return _Properties; } }

        /// <summary>
        /// Rows the element takes on a functional diagram page.
        /// </summary>
        public int GridRowHeight { get { return _GridRowHeight; } }

        /// <summary>
        /// The element's name; elements without a name property show their type.
        /// </summary>
        public virtual string FullName
        {
            get { return (_Properties.Name != null) ? _Properties.Name.Value : _Type.ToString(); }
        }

        public void FireEventUpdated()
        {
            EventHandler<EventArgs> handler = this.Updated;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void FirePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The elements wired directly into this element's input nodes, each once.
        /// </summary>
        public IEnumerable<Base> InputSources
        {
            get { return Upstream(this).Distinct(); }
        }

        /// <summary>
        /// Every element this element depends on through its input nodes, directly or through
        /// other elements, each once. Loops in the diagram end the walk.
        /// </summary>
        public IEnumerable<Base> InputSourcesRecursive
        {
            get { return Walk(Upstream); }
        }

        /// <summary>
        /// Every element this element drives through its output nodes, directly or through other
        /// elements, each once. Loops in the diagram end the walk.
        /// </summary>
        public IEnumerable<Base> OutputDestinationsRecursive
        {
            get { return Walk(Downstream); }
        }

        /// <summary>
        /// Orders by element type, then by name.
        /// </summary>
        public int CompareTo(Base other)
        {
            if (other == null)
            {
                return 1;
            }
            int result = _Type.CompareTo(other._Type);
            return (result != 0) ? result : string.Compare(FullName, other.FullName, StringComparison.Ordinal);
        }

        private static IEnumerable<Base> Upstream(Base element)
        {
            return from node in element._Properties.InputNodes
                   from source in node.ConnectedSources
                   where source.Node.Owner != null && source.Node.Owner.Parent != null
                   select source.Node.Owner.Parent;
        }

        private static IEnumerable<Base> Downstream(Base element)
        {
            return from node in element._Properties.OutputNodes
                   from destination in node.Destinations
                   where destination.Owner != null && destination.Owner.Parent != null
                   select destination.Owner.Parent;
        }

        private IEnumerable<Base> Walk(Func<Base, IEnumerable<Base>> next)
        {
            var visited = new HashSet<Base> { this };
            var pending = new Queue<Base>();
            pending.Enqueue(this);
            while (pending.Count > 0)
            {
                foreach (Base element in next(pending.Dequeue()).ToArray())
                {
                    if (visited.Add(element))
                    {
                        pending.Enqueue(element);
                        yield return element;
                    }
                }
            }
        }
    }
}
