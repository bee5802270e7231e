/*
 * Provides the input side of a node: a fixed-size list of Source slots, sized by the maximum
 * connection count, each of which may be enabled and may point at an OutputNode. Slot positions
 * taken by the public methods are positions among the enabled slots, not within the full list.
 * EnabledSources and ConnectedSources build new filtered lists on every access but share the same
 * Source objects. Each method that connects or disconnects raises a Value notification and updates
 * IsFull, and subclasses supply their own Source type through CreateSource and clone slot state
 * with Copy.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using CALVAVO.Model.Functional;

namespace CALVAVO.Model.Property
{
    public abstract class InputNode : Node, IResettableProperty
    {
        private List<InputNode.Source> _Sources;
        private readonly bool _IsMutable;

        protected InputNode(PropertyType propertyType, int minimumConnections, int maximumConnections, bool isCollapsible, bool isInvertible, bool isMutable)
            : base(propertyType, NodeDirection.INPUT, minimumConnections, maximumConnections, isCollapsible, isInvertible)
        {
            this._IsMutable = isMutable;
            // Builds maximumConnections slots and enables minimumConnections of them; because the
            // virtual CreateSource is called from this base constructor, an override runs before
            // the derived constructor's body.
            this.InitializeSources(maximumConnections, minimumConnections);
            // A node that requires no connection and is collapsible starts hidden, and
            // ResetProperty hides it again.
            if (this.MinimumConnections <= 0 && this.IsCollapsible == true)
            {
                this.Visibility = NodeVisibility.Collapsed;
            }
        }

        public void ResetProperty(Project project)
        {
            // The matching connections are collected into an array first, so the deletions run
            // over a fixed list rather than the live collection.
            var cons = project.FunctionalConnections.Where(fc => fc.Input == this).ToArray();
            foreach (var con in cons)
            {
                project.DeleteFunctionalConnection(con);
            }
            if (this.MinimumConnections <= 0 && this.IsCollapsible == true)
            {
                this.Visibility = NodeVisibility.Collapsed;
            }
        }

        /// <summary>
        /// The enabled count is clamped to the total and raised from zero to one: minimum 0 and
        /// maximum 4 give four slots with only the first enabled. Every slot starts empty and takes
        /// the node's own invertible and mutable flags.
        /// </summary>
        protected virtual void InitializeSources(int totalSources, int enabledSources = 1)
        {
            if (enabledSources > totalSources)
            {
                enabledSources = totalSources;
            }
            if (enabledSources == 0)
            {
                enabledSources = 1;
            }
            this._Sources = new List<InputNode.Source>(totalSources);
            for (int i = 0; i < totalSources; i++)
            {
                this._Sources.Add(this.CreateSource(null, this.IsInvertible, this.IsMutable, false));
            }
            for (int i = 0; i < enabledSources; i++)
            {
                this._Sources[i].IsEnabled = true;
            }
        }

        protected virtual InputNode.Source CreateSource(OutputNode node, bool isInvertible, bool isMutable, bool isEnabled = false)
        {
            return new InputNode.Source(this, node, isInvertible, isMutable, isEnabled);
        }

        public override bool DoesValueMatch(Base other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            // A type or connection-limit mismatch throws instead of returning false, so callers
            // must compare only nodes of the same kind.
            if (this.Type != other.Type)
            {
                throw new Exception("Attempt to compare nodes of different types(A)");
            }
            if (!(other is InputNode))
            {
                throw new Exception("Attempt to compare nodes of different types(B)");
            }
            InputNode otherInput = other as InputNode;

            if (this.MinimumConnections != otherInput.MinimumConnections)
            {
                throw new Exception("Attempt to compare nodes of different types(B)");
            }
            if (this.MaximumConnections != otherInput.MaximumConnections)
            {
                throw new Exception("Attempt to compare nodes of different types(C)");
            }
            if (this.Visibility != otherInput.Visibility)
            {
                return false;
            }
            if (this.EnabledSourcesCount != otherInput.EnabledSourcesCount)
            {
                return false;
            }
            // Slots are compared by position among the enabled sources, and only by Node
            // reference. Polarity and mutability are not compared here.
            var mine = this.EnabledSources;
            var theirs = otherInput.EnabledSources;
            // Both lists have the same length here because the enabled counts were checked just
            // above.
            for (int i = 0; i < mine.Count; i++)
            {
                if (mine[i] == null && theirs[i] != null)
                {
                    return false;
                }
                else if (mine[i] != null && theirs[i] == null)
                {
                    return false;
                }
                else if (mine[i] != null && theirs[i] != null && mine[i].Node != theirs[i].Node)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Replaces every slot with one made through CreateSource from the other node's slot,
        /// sharing its OutputNode reference. Polarity and Mutability are copied only when the new
        /// slot permits them, which avoids the exceptions their setters throw; visibility is copied
        /// only for collapsible nodes. Throws if the maximum connection counts differ.
        /// </summary>
        protected void Copy(InputNode other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            if (this.MaximumConnections != other.MaximumConnections)
            {
                throw new Exception("Maximum connections mismatch");
            }
            if (this.IsCollapsible == true)
            {
                this.Visibility = other.Visibility;
            }
            this._Sources.Clear();
            foreach (var s in other._Sources)
            {
                var ns = this.CreateSource(s.Node, s.IsInvertable, s.IsMutable, s.IsEnabled);
                if (ns.IsInvertable)
                {
                    ns.Polarity = s.Polarity;
                }
                if (ns.IsMutable)
                {
                    ns.Mutability = s.Mutability;
                }
                this._Sources.Add(ns);
            }
            this.FirePropertyChanged("Value");
            this.FirePropertyChanged("Sources");
            this.FirePropertyChanged("EnabledSources");
            this.FirePropertyChanged("ConnectedSources");
            // IsFull holds when every enabled slot is connected, for example 2 connected out of 2
            // enabled.
            this.IsFull = this.ConnectedSourcesCount >= this.EnabledSourcesCount;
        }

        /// <summary>
        /// slotIndex counts only enabled slots. With no index, the first enabled slot without a
        /// node is used, and it throws when none is free; an explicit index must be in range and
        /// empty. The chosen slot is then stamped with the node's own invertible and mutable flags.
        /// </summary>
        public InputNode.Source AddSourceNode(OutputNode newSourceNode, int? slotIndex = null)
        {
            if (newSourceNode == null)
            {
                throw new ArgumentNullException("newSource");
            }
            if (slotIndex.HasValue && (slotIndex < 0 || slotIndex >= this.EnabledSourcesCount))
            {
                throw new ArgumentOutOfRangeException("slotIndex");
            }
            if (slotIndex.HasValue && this.EnabledSources[slotIndex.Value].IsConnected)
            {
                throw new ArgumentException("input node slot already occupied", "slotIndex");
            }
            if (!slotIndex.HasValue)
            {
                var s = this.EnabledSources.Select((src, i) => new { src, i }).FirstOrDefault(c => c.src.Node == null && c.i < this.EnabledSourcesCount);
                if (s == null)
                {
                    throw new Exception("New Source Node Does Not Fit");
                }
                slotIndex = s.i;
            }
            // EnabledSources is rebuilt on each call, but the Source objects are shared, so
            // writing through it updates the stored slot.
            this.EnabledSources[slotIndex.Value].Node = newSourceNode;
            this.EnabledSources[slotIndex.Value].IsInvertable = this.IsInvertible;
            this.EnabledSources[slotIndex.Value].IsMutable = this.IsMutable;
            this.FirePropertyChanged("Value");
            this.IsFull = this.ConnectedSourcesCount >= this.EnabledSourcesCount;
            return this.EnabledSources[slotIndex.Value];
        }

        /// <summary>
        /// Unlike AddSourceNode, overwrites the slot even when it is already connected.
        /// </summary>
        public InputNode.Source SetSourceNode(int sourceIndex, OutputNode newSourceNode)
        {
            if (newSourceNode == null)
            {
                throw new ArgumentNullException("newSource");
            }
            if (sourceIndex < 0 || sourceIndex >= this.EnabledSourcesCount)
            {
                throw new ArgumentOutOfRangeException("sourceIndex");
            }
            this.EnabledSources[sourceIndex].Node = newSourceNode;
            this.EnabledSources[sourceIndex].IsInvertable = this.IsInvertible;
            this.EnabledSources[sourceIndex].IsMutable = this.IsMutable;
            this.FirePropertyChanged("Value");
            this.IsFull = this.ConnectedSourcesCount >= this.EnabledSourcesCount;
            return this.EnabledSources[sourceIndex];
        }

        /// <summary>
        /// Clears the first enabled slot holding this node and stops, or throws when no enabled
        /// slot holds it. IsFull becomes false because one enabled slot is now empty.
        /// </summary>
        public void RemoveSourceNode(OutputNode existingSourceNode)
        {
            for (int i = 0; i < this.EnabledSourcesCount; i++)
            {
                if (this.EnabledSources[i].Node == existingSourceNode)
                {
                    this.EnabledSources[i].Node = null;
                    this.FirePropertyChanged("Value");
                    this.IsFull = false;
                    return;
                }
            }
            throw new Exception("RemoveSource - specified item not found");
        }

        /// <summary>
        /// Disconnects by enabled-slot position and throws when that slot is already empty.
        /// </summary>
        public void RemoveSource(int sourceIndex)
        {
            if (sourceIndex < 0 || sourceIndex >= this.EnabledSourcesCount)
            {
                throw new ArgumentOutOfRangeException("sourceIndex");
            }
            if (!this.EnabledSources[sourceIndex].IsConnected)
            {
                throw new Exception("Attempt to remove source that does not exist");
            }
            this.EnabledSources[sourceIndex].Node = null;
            this.FirePropertyChanged("Value");
            this.IsFull = false;
        }

        /// <summary>
        /// Looks only at enabled, connected slots and compares nodes by reference.
        /// </summary>
        public bool IsConnectedTo(OutputNode outputNode)
        {
            foreach (var s in this.ConnectedSources)
            {
                if (s.Node == outputNode)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A collapsed node always passes; otherwise every enabled slot must be connected, so 1
        /// connected out of 2 enabled fails.
        /// </summary>
        public bool MeetsMinimumConnectionRequirements()
        {
            if (this.Visibility == NodeVisibility.Collapsed)
            {
                return true;
            }
            return this.ConnectedSourcesCount == this.EnabledSourcesCount;
        }

        public List<Source> Sources { get { return this._Sources; } }

        /// <summary>
        /// True when at least one slot exists, enabled or not.
        /// </summary>
        public bool HasSources { get { return this._Sources.Count > 0; } }

        public int EnabledSourcesCount
        {
            get
            {
                return this._Sources.Count(s => s.IsEnabled == true);
            }
            set
            {
                // Disable all non-connected sources
                var cs = this._Sources.Where(s => s.IsConnected == false).ToArray();
                for (int i = 0; i < cs.Count(); i++)
                {
                    cs[i].IsEnabled = false;
                }
                // Enable the first non-connected sources up to the requested count
                int n = (value < this.MinimumConnections) ? this.MinimumConnections : value;
                // Example: with MinimumConnections 1, four slots and one of them connected,
                // setting 3 gives n = 3 and c = 2, so two empty slots are enabled beside the
                // connected one; setting 0 gives n = 1 and c = 0, leaving only the connected slot
                // enabled. Connected slots are never disabled here.
                int c = ((n - this.ConnectedSourcesCount) > 0) ? (n - this.ConnectedSourcesCount) : 0;
                for (int i = 0; (i < cs.Count()) && (i < c); i++)
                {
                    cs[i].IsEnabled = true;
                }
                this.FirePropertyChanged("Value");
                this.FirePropertyChanged("EnabledSources");
                this.IsFull = this.ConnectedSourcesCount >= this.EnabledSourcesCount;
            }
        }

        /// <summary>
        /// Each access builds a new list in slot order, and indexes into it are the slot positions
        /// the other methods use.
        /// </summary>
        public List<Source> EnabledSources
        {
            get
            {
                return this._Sources.Where(s => s.IsEnabled == true).ToList();
            }
        }

        /// <summary>
        /// Only enabled slots count, so a connected slot that is disabled is left out.
        /// </summary>
        public List<Source> ConnectedSources
        {
            get
            {
                return this._Sources.Where(s => s.IsEnabled == true && s.IsConnected == true).ToList();
            }
        }

        public int ConnectedSourcesCount
        {
            get
            {
                return this.ConnectedSources.Count();
            }
        }

        public bool IsMutable { get { return this._IsMutable; } }

        /// <summary>
        /// Depth-first walk upstream: yields the connected node of every slot, enabled or not, and
        /// when that node's owner has a parent element, recurses into all of that element's input
        /// nodes. The same node can be yielded more than once.
        /// </summary>
        public IEnumerable<OutputNode> SourcesRecursive()
        {
            foreach (var s in this.Sources)
            {
                var on = s.Node;
                if (on != null)
                {
                    yield return on;
                    if (on.Owner != null && on.Owner.Parent != null)
                    {
                        var e = on.Owner.Parent;
                        foreach (var n in e.Properties.InputNodes)
                        {
                            foreach (var o in n.SourcesRecursive())
                            {
                                yield return o;
                            }
                        }
                    }
                }
            }
        }

        public IEnumerable<CALVAVO.Model.Element.Base> SourceElementsRecursive()
        {
            // Maps each upstream node to its owner's parent element and removes repeats.
            return this.SourcesRecursive().Select(on => on.Owner.Parent).Distinct();
        }

        public virtual bool ControlsOutput { get { return true; } }

        [DebuggerDisplay("Enabled={IsEnabled}, Node={Node}")]
        public class Source : INotifyPropertyChanged
        {
            private readonly InputNode _input;
            private OutputNode _Node;
            private bool _IsInvertable;
            private bool _IsMutable;
            /// <summary>
            /// Defaults to enabled, but the constructor always overwrites it.
            /// </summary>
            private bool _isEnabled = true;
            private NodePolarity _Polarity = NodePolarity.Normal;
            private NodeMutability _Mutability = NodeMutability.Normal;

            /// <summary>
            /// A slot created with a node is always enabled; only an empty slot takes the isEnabled
            /// argument.
            /// </summary>
            public Source(InputNode inputNode, OutputNode node, bool isInvertable, bool isMutable, bool isEnabled = false)
            {
                this._input = inputNode;
                this._Node = node;
                this._IsInvertable = isInvertable;
                this._IsMutable = isMutable;
                this._isEnabled = (node == null) ? isEnabled : true;
            }

            public event PropertyChangedEventHandler PropertyChanged;

            protected void RaisePropertyChanged(string propertyName)
            {
                PropertyChangedEventHandler handler = this.PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
            }

            /// <summary>
            /// Matches when the node reference, polarity and mutability are all equal; subclasses
            /// add further checks.
            /// </summary>
            public virtual bool DoesMatch(InputNode.Source other)
            {
                if (this._Node != other.Node)
                {
                    return false;
                }
                if (this.Polarity != other.Polarity)
                {
                    return false;
                }
                if (this.Mutability != other.Mutability)
                {
                    return false;
                }
                return true;
            }

            public InputNode Input
            {
                get { return this._input; }
            }

            public OutputNode Node
            {
                get { return this._Node; }
                set
                {
                    this._Node = value;
                }
            }

            public bool IsConnected { get { return (this._Node != null); } }

            public bool IsEnabled { get { return this._isEnabled; } set { this._isEnabled = value; } }

            /// <summary>
            /// Normal is always accepted, Inverted only on an invertible slot; notifies only on an
            /// actual change.
            /// </summary>
            public NodePolarity Polarity
            {
                get { return this._Polarity; }
                set
                {
                    if (!this.IsInvertable && value == NodePolarity.Inverted)
                    {
                        throw new Exception("Attempt to modify Polarity property when not invertible");
                    }
                    if (this._Polarity != value)
                    {
                        this._Polarity = value;
                        PropertyChangedEventHandler handler = this.PropertyChanged;
                        if (handler != null)
                        {
                            handler(this, new PropertyChangedEventArgs("Polarity"));
                        }
                    }
                }
            }

            public bool IsInvertable
            {
                get { return this._IsInvertable; }
                // The setter is internal so the owning node can restamp the flag whenever it
                // connects a source.
                internal set { this._IsInvertable = value; }
            }

            /// <summary>
            /// Any assignment on a non-mutable slot throws, even one equal to the current value.
            /// </summary>
            public NodeMutability Mutability
            {
                get { return this._Mutability; }
                set
                {
                    if (!this.IsMutable)
                    {
                        throw new Exception("Attempt to modify Mutability property when not mutable");
                    }
                    if (this._Mutability != value)
                    {
                        this._Mutability = value;
                        PropertyChangedEventHandler handler = this.PropertyChanged;
                        if (handler != null)
                        {
                            handler(this, new PropertyChangedEventArgs("Mutability"));
                        }
                    }
                }
            }

            public bool IsMutable
            {
                get { return this._IsMutable; }
                internal set { this._IsMutable = value; }
            }
        }
    }
}
