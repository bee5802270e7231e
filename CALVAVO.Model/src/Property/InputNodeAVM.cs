/*
 * Specializes an input node whose slots each carry a monitoring time limit, stored in the nested
 * AVMSource type that CreateSource supplies. The node is collapsible but neither invertible nor
 * mutable, so its slots keep normal polarity and mutability. Comparison and copying extend the
 * base versions so the per-slot time limits take part in both. AVMSource exposes its range and
 * step through ITimeLimit.
 */
using System;
using System.Linq;
using System.ComponentModel;

namespace CALVAVO.Model.Property
{
    public class InputNodeAVM : InputNode
    {
        public InputNodeAVM(int minimumConnections, int maximumConnections)
            : base(PropertyType.NODE_INPUT_AVM, minimumConnections, maximumConnections, true, false, false)
        {
            // Starts collapsed even when minimumConnections is above zero.
            Visibility = NodeVisibility.Collapsed;
            // A MonitoringTimeLimit notification raised on this node is passed on as a change of
            // Value.
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(AVMSource.MonitoringTimeLimit))
                {
                    FirePropertyChanged("Value");
                }
            };
        }

        protected override InputNode.Source CreateSource(OutputNode node, bool isInvertible, bool isMutable, bool isEnabled = false)
        {
            return new InputNodeAVM.AVMSource(this, node, isInvertible, isMutable, isEnabled);
        }

        /// <summary>
        /// After the base check, compares connected slots pairwise by position with
        /// AVMSource.DoesMatch, which adds the time limit to node, polarity and mutability; any
        /// mismatching pair returns false.
        /// </summary>
        public override bool DoesValueMatch(Base other)
        {
            if (!base.DoesValueMatch(other))
            {
                return false;
            }
            InputNodeAVM otherInput = other as InputNodeAVM;
            if (otherInput == null)
            {
                return false;
            }
            if (otherInput.ConnectedSources.Count != this.ConnectedSources.Count)
            {
                return false;
            }
            // Zip pairs lists of equal length here, since their counts were compared just above.
            if (this.ConnectedSources.Zip(otherInput.ConnectedSources, (a, b) => new { a, b }).Any(ab =>
            {
                if (ab.a == null && ab.b == null)
                {
                    return false;
                }
                else if (ab.a == null && ab.b != null)
                {
                    return true;
                }
                else return ab.b == null || !ab.a.DoesMatch(ab.b);
            }))
            {
                return false;
            }
            return true;
        }

        public override Base CreateCopy()
        {
            // Copy rebuilds the slots as AVMSource through CreateSource but does not carry time
            // limits, so they are copied afterwards by enabled-slot position.
            InputNodeAVM node = new InputNodeAVM(this.MinimumConnections, this.MaximumConnections);
            node.Copy(this);
            for (int i = 0; i < this.EnabledSources.Count; i++)
            {
                (node.EnabledSources[i] as InputNodeAVM.AVMSource).MonitoringTimeLimit = (this.EnabledSources[i] as InputNodeAVM.AVMSource).MonitoringTimeLimit;
            }
            return node;
        }

        public class AVMSource : InputNode.Source, ITimeLimit, INotifyPropertyChanged
        {
            /// <summary>
            /// Each slot starts at 50 ms, the lower bound; values must lie between 50 ms and 5 s
            /// inclusive.
            /// </summary>
            private TimeSpan _MonitoringTimeLimit = new TimeSpan(0, 0, 0, 0, 50);
            public static readonly TimeSpan _MonitoringTimeLimitLower = new TimeSpan(0, 0, 0, 0, 50);
            public static readonly TimeSpan _MonitoringTimeLimitUpper = new TimeSpan(0, 0, 0, 5, 0);

            public AVMSource(InputNode inputNode, OutputNode node, bool isInvertable, bool isMutable, bool isEnabled = false) :
                base(inputNode, node, isInvertable, isMutable, isEnabled)
            {
            }

            /// <summary>
            /// A non-AVM source never matches, even when node, polarity and mutability agree.
            /// </summary>
            public override bool DoesMatch(InputNode.Source other)
            {
                if (base.DoesMatch(other))
                {
                    InputNodeAVM.AVMSource avmOther = other as InputNodeAVM.AVMSource;
                    if (avmOther != null && avmOther.MonitoringTimeLimit == this.MonitoringTimeLimit)
                    {
                        return true;
                    }
                }
                return false;
            }

            public TimeSpan MonitoringTimeLimit
            {
                get
                {
                    return this._MonitoringTimeLimit;
                }
                set
                {
                    // Out-of-range values throw and leave the stored limit unchanged; an equal
                    // value raises no notification.
                    if (value < _MonitoringTimeLimitLower)
                    {
                        throw new Exception("Time value below lower limit");
                    }
                    else if (value > _MonitoringTimeLimitUpper)
                    {
                        throw new Exception("Time value above upper limit");
                    }
                    if (this._MonitoringTimeLimit != value)
                    {
                        this._MonitoringTimeLimit = value;
                        this.RaisePropertyChanged("MonitoringTimeLimit");
                    }
                }
            }

            public TimeSpan MonitoringTimeLimitLower { get { return _MonitoringTimeLimitLower; } }

            public TimeSpan MonitoringTimeLimitUpper { get { return _MonitoringTimeLimitUpper; } }

            TimeSpan ITimeLimit.UpperLimit
            {
                get { return this.MonitoringTimeLimitUpper; }
            }

            TimeSpan ITimeLimit.LowerLimit
            {
                get { return this.MonitoringTimeLimitLower; }
            }

            /// <summary>
            /// The step reported to ITimeLimit users is 50 ms, the same as the lower bound.
            /// </summary>
            TimeSpan ITimeLimit.Increment
            {
                get { return new TimeSpan(0, 0, 0, 0, 50); }
            }
            TimeSpan ITimeLimit.Value
            {
                get { return this.MonitoringTimeLimit; }
                set { this.MonitoringTimeLimit = value; }
            }

            /// <summary>
            /// Reports the property type of the owning input node.
            /// </summary>
            public PropertyType Type
            {
                get { return this.Input.Type; }
            }
        }
    }
}
