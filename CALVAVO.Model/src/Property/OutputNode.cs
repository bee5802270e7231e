using System;
using System.Collections.Generic;
using System.Linq;

namespace CALVAVO.Model.Property
{
    /// <summary>
    /// Output side of a node. It lists the input nodes it drives; each of those input nodes holds
    /// this node in one of its source slots, and the project keeps both sides in step.
    /// </summary>
    public abstract class OutputNode : Node, IResettableProperty
    {
        private readonly List<InputNode> _Destinations = new List<InputNode>();
        private NodePolarity _Polarity = NodePolarity.Normal;

        protected OutputNode(PropertyType propertyType, int minimumConnections, int maximumConnections, bool isCollapsible, bool isInvertible)
            : base(propertyType, NodeDirection.OUTPUT, minimumConnections, maximumConnections, isCollapsible, isInvertible)
        {
            // A collapsible node with no required connections starts collapsed, as input nodes do.
            if (this.MinimumConnections <= 0 && this.IsCollapsible)
            {
                this.Visibility = NodeVisibility.Collapsed;
            }
        }

        /// <summary>
        /// The live list of driven input nodes.
        /// </summary>
        public List<InputNode> Destinations { get { return _Destinations; } }

        public NodePolarity Polarity
        {
            get { return _Polarity; }
            set
            {
                // Only Inverted is refused on a non-invertible node; setting Normal always passes.
                // The check runs before the equality test, so it throws even when nothing would
                // change.
                if (!this.IsInvertible && value == NodePolarity.Inverted)
                {
                    throw new Exception("Attempt to modify Polarity property when not invertible");
                }
                if (_Polarity != value)
                {
                    _Polarity = value;
                    FirePropertyChanged("Polarity");
                }
            }
        }

        /// <summary>
        /// No duplicate check is made. The same input node can be added twice, and each copy counts
        /// toward IsFull and MinimumConnections.
        /// </summary>
        public void AddDestination(InputNode destination)
        {
            if (destination == null)
            {
                throw new ArgumentNullException("destination");
            }
            _Destinations.Add(destination);
            UpdateState();
        }

        /// <summary>
        /// Only the first occurrence is removed. A node that is not in the list throws instead of
        /// being ignored.
        /// </summary>
        public void RemoveDestination(InputNode destination)
        {
            if (!_Destinations.Remove(destination))
            {
                throw new Exception("RemoveDestination - specified item not found");
            }
            UpdateState();
        }

        /// <summary>
        /// Only this side is cleared. The input nodes still hold this node in their source slots
        /// until the caller updates them.
        /// </summary>
        public void ClearAllDestinations()
        {
            _Destinations.Clear();
            UpdateState();
        }

        public bool IsConnectedTo(InputNode inputNode)
        {
            return _Destinations.Contains(inputNode);
        }

        /// <summary>
        /// A collapsed node always passes; otherwise at least MinimumConnections destinations are
        /// needed.
        /// </summary>
        public bool MeetsMinimumConnectionRequirements()
        {
            // Checked first, so a collapsed node passes even when MinimumConnections is above zero
            // and nothing is connected.
            if (this.Visibility == NodeVisibility.Collapsed)
            {
                return true;
            }
            return _Destinations.Count >= this.MinimumConnections;
        }

        /// <summary>
        /// The safety outputs this node drives, directly or through the blocks downstream. Each
        /// element is visited once, so loops in the diagram end the walk.
        /// </summary>
        public IEnumerable<Element.SafetyOutput> SafetyOutputsContolled()
        {
            // Visits are keyed by element, not by node. An element reached through two of its
            // inputs is yielded and expanded once.
            var visited = new HashSet<Element.Base>();
            var pending = new Stack<OutputNode>();
            pending.Push(this);
            while (pending.Count > 0)
            {
                // The destinations are copied before the loop, because the sequence is lazy and
                // the list may change between yields.
                foreach (InputNode destination in pending.Pop()._Destinations.ToArray())
                {
                    // An input with no owner, or an owner with no parent element, is skipped.
                    Element.Base element = destination.Owner == null ? null : destination.Owner.Parent;
                    if (element == null || !visited.Add(element))
                    {
                        continue;
                    }
                    if (element is Element.SafetyOutput)
                    {
                        yield return (Element.SafetyOutput)element;
                    }
                    // Safety outputs are expanded too, so safety outputs further downstream of
                    // them are also found.
                    foreach (OutputNode next in element.Properties.OutputNodes)
                    {
                        pending.Push(next);
                    }
                }
            }
        }

        /// <summary>
        /// Drops the connections held by this node and returns the visibility to its starting
        /// state.
        /// </summary>
        public void ResetProperty(Project project)
        {
            // The matches are copied to an array first, so deleting does not run against a live
            // query over FunctionalConnections.
            var cons = project.FunctionalConnections.Where(fc => fc.Output == this).ToArray();
            foreach (var con in cons)
            {
                project.DeleteFunctionalConnection(con);
            }
            // A node with required connections keeps its current visibility. Polarity is not reset
            // here.
            if (this.MinimumConnections <= 0 && this.IsCollapsible)
            {
                this.Visibility = NodeVisibility.Collapsed;
            }
        }

        /// <summary>
        /// Takes over the other node's visibility (when collapsible), polarity and destinations;
        /// the destination nodes are shared, not copied.
        /// </summary>
        protected void Copy(OutputNode other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            // Each property is copied only when this node allows it. This keeps the Polarity
            // setter from throwing when other is inverted and this node is not invertible.
            if (this.IsCollapsible)
            {
                this.Visibility = other.Visibility;
            }
            if (this.IsInvertible)
            {
                this.Polarity = other.Polarity;
            }
            // The input nodes are not told about the new source. They still name other in their
            // slots.
            _Destinations.Clear();
            _Destinations.AddRange(other._Destinations);
            UpdateState();
        }

        /// <summary>
        /// Visibility, polarity and the destination nodes, by position, decide a match.
        /// </summary>
        public override bool DoesValueMatch(Base other)
        {
            OutputNode otherOutput = other as OutputNode;
            // The Type must match, so output nodes of different kinds never match.
            if (otherOutput == null || otherOutput.Type != this.Type)
            {
                return false;
            }
            // SequenceEqual compares by position: the same destinations in another order do not
            // match.
            return this.Visibility == otherOutput.Visibility
                && this.Polarity == otherOutput.Polarity
                && _Destinations.SequenceEqual(otherOutput._Destinations);
        }

        private void UpdateState()
        {
            // For example, with MaximumConnections 1, one destination makes the node full.
            // AddDestination does not check IsFull, so the count can go past the maximum.
            this.IsFull = _Destinations.Count >= this.MaximumConnections;
            FirePropertyChanged("Value");
            FirePropertyChanged("Destinations");
        }
    }

    /// <summary>
    /// The output node kinds differ only in PropertyType. Each CreateCopy builds a node with the
    /// same limits and then copies the state.
    /// </summary>
    public class OutputNodePrimary : OutputNode
    {
        public OutputNodePrimary(int minimumConnections, int maximumConnections, bool isCollapsible, bool isInvertible)
            : base(PropertyType.NODE_OUTPUT_PRIMARY, minimumConnections, maximumConnections, isCollapsible, isInvertible)
        {
        }

        public override Base CreateCopy()
        {
            OutputNodePrimary copy = new OutputNodePrimary(this.MinimumConnections, this.MaximumConnections, this.IsCollapsible, this.IsInvertible);
            copy.Copy(this);
            return copy;
        }
    }

    public class OutputNodeSecondary : OutputNode
    {
        public OutputNodeSecondary(int minimumConnections, int maximumConnections, bool isCollapsible, bool isInvertible)
            : base(PropertyType.NODE_OUTPUT_SECONDARY, minimumConnections, maximumConnections, isCollapsible, isInvertible)
        {
        }

        public override Base CreateCopy()
        {
            OutputNodeSecondary copy = new OutputNodeSecondary(this.MinimumConnections, this.MaximumConnections, this.IsCollapsible, this.IsInvertible);
            copy.Copy(this);
            return copy;
        }
    }

    public class OutputNodeHigh : OutputNode
    {
        public OutputNodeHigh(int minimumConnections, int maximumConnections, bool isCollapsible, bool isInvertible)
            : base(PropertyType.NODE_OUTPUT_HIGH, minimumConnections, maximumConnections, isCollapsible, isInvertible)
        {
        }

        public override Base CreateCopy()
        {
            OutputNodeHigh copy = new OutputNodeHigh(this.MinimumConnections, this.MaximumConnections, this.IsCollapsible, this.IsInvertible);
            copy.Copy(this);
            return copy;
        }
    }

    public class OutputNodeLow : OutputNode
    {
        public OutputNodeLow(int minimumConnections, int maximumConnections, bool isCollapsible, bool isInvertible)
            : base(PropertyType.NODE_OUTPUT_LOW, minimumConnections, maximumConnections, isCollapsible, isInvertible)
        {
        }

        public override Base CreateCopy()
        {
            OutputNodeLow copy = new OutputNodeLow(this.MinimumConnections, this.MaximumConnections, this.IsCollapsible, this.IsInvertible);
            copy.Copy(this);
            return copy;
        }
    }

    public class OutputNodeUp : OutputNode
    {
        public OutputNodeUp(int minimumConnections, int maximumConnections, bool isCollapsible, bool isInvertible)
            : base(PropertyType.NODE_OUTPUT_UP, minimumConnections, maximumConnections, isCollapsible, isInvertible)
        {
        }

        public override Base CreateCopy()
        {
            OutputNodeUp copy = new OutputNodeUp(this.MinimumConnections, this.MaximumConnections, this.IsCollapsible, this.IsInvertible);
            copy.Copy(this);
            return copy;
        }
    }

    public class OutputNodeDown : OutputNode
    {
        public OutputNodeDown(int minimumConnections, int maximumConnections, bool isCollapsible, bool isInvertible)
            : base(PropertyType.NODE_OUTPUT_DOWN, minimumConnections, maximumConnections, isCollapsible, isInvertible)
        {
        }

        public override Base CreateCopy()
        {
            OutputNodeDown copy = new OutputNodeDown(this.MinimumConnections, this.MaximumConnections, this.IsCollapsible, this.IsInvertible);
            copy.Copy(this);
            return copy;
        }
    }
}
