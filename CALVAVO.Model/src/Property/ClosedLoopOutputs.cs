using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CALVAVO.Model.Property
{
    /// <summary>
    /// Closed-loop feedback choice for one output of a press control: the valve monitor (AVM)
    /// names wired back from the safety outputs this output drives, and the one selected.
    /// </summary>
    public class ClosedLoopOutputNode
    {
        public const string NOT_USED = "Not Used";

        private readonly Dictionary<string, int> _AVMBitIndexes = new Dictionary<string, int>();

        public string OutputNodeName { get; set; }
        public int OutputNodeIndex { get; set; }
        public PropertyType OutputNodeType { get; set; }
        public List<string> AVMList { get; set; }
        public string SelectedAVM { get; set; }

        /// <summary>
        /// Bit index of the selected AVM, or 0 when none is selected or its index is unknown.
        /// </summary>
        public int SelectedAVMBit
        {
            get
            {
                int bit;
                return (SelectedAVM != null && _AVMBitIndexes.TryGetValue(SelectedAVM, out bit)) ? bit : 0;
            }
        }

        /// <summary>
        /// Empties the choices down to "Not Used" and selects it.
        /// </summary>
        public void Intialize()
        {
            AVMList = new List<string> { NOT_USED };
            SelectedAVM = NOT_USED;
            _AVMBitIndexes.Clear();
        }

        internal void AddAVM(string name, int bitIndex)
        {
            if (!AVMList.Contains(name))
            {
                AVMList.Add(name);
            }
            _AVMBitIndexes[name] = bitIndex;
        }

        internal void RemoveAVM(string name)
        {
            AVMList.Remove(name);
            _AVMBitIndexes.Remove(name);
            if (SelectedAVM == name)
            {
                SelectedAVM = NOT_USED;
            }
        }

        internal ClosedLoopOutputNode CreateCopy()
        {
            var copy = new ClosedLoopOutputNode
            {
                OutputNodeName = OutputNodeName,
                OutputNodeIndex = OutputNodeIndex,
                OutputNodeType = OutputNodeType,
                AVMList = AVMList == null ? null : new List<string>(AVMList),
                SelectedAVM = SelectedAVM
            };
            foreach (var kv in _AVMBitIndexes)
            {
                copy._AVMBitIndexes[kv.Key] = kv.Value;
            }
            return copy;
        }

        internal bool DoesMatch(ClosedLoopOutputNode other)
        {
            return other != null
                && other.OutputNodeType == OutputNodeType
                && other.SelectedAVM == SelectedAVM
                && (AVMList ?? new List<string>()).SequenceEqual(other.AVMList ?? new List<string>());
        }
    }

    /// <summary>
    /// The closed-loop feedback settings of a press control, one entry per press control output
    /// (Up, Down, High and Low).
    /// </summary>
    public class ClosedLoopOutputs : Base, INotifyPropertyChanged
    {
        private List<ClosedLoopOutputNode> _Value = new List<ClosedLoopOutputNode>();

        public ClosedLoopOutputs()
            : base(PropertyType.CLOSED_LOOP_OUTPUTS)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public List<ClosedLoopOutputNode> Value
        {
            get { return _Value; }
            set
            {
                _Value = value ?? new List<ClosedLoopOutputNode>();
                FirePropertyChanged();
            }
        }

        /// <summary>
        /// One entry for each press control output, each with nothing selected.
        /// </summary>
        public void InitializeProperty()
        {
            var outputs = new[]
            {
                new { Name = "Up", Type = PropertyType.NODE_OUTPUT_PRIMARY },
                new { Name = "Down", Type = PropertyType.NODE_OUTPUT_SECONDARY },
                new { Name = "High", Type = PropertyType.NODE_OUTPUT_HIGH },
                new { Name = "Low", Type = PropertyType.NODE_OUTPUT_LOW },
            };
            _Value = outputs.Select((o, i) =>
            {
                var node = new ClosedLoopOutputNode { OutputNodeName = o.Name, OutputNodeIndex = i + 1, OutputNodeType = o.Type };
                node.Intialize();
                return node;
            }).ToList();
            FirePropertyChanged();
        }

        /// <summary>
        /// Offers the named valve monitors, with their bit indexes, as feedback for the output of
        /// the given node type.
        /// </summary>
        public void SetAVMInfo(PropertyType outputNodeType, List<string> names, Dictionary<string, int> indexes)
        {
            foreach (var node in _Value.Where(n => n.OutputNodeType == outputNodeType))
            {
                foreach (var name in names)
                {
                    int bit;
                    node.AddAVM(name, indexes.TryGetValue(name, out bit) ? bit : 0);
                }
            }
            FirePropertyChanged();
        }

        /// <summary>
        /// Withdraws the named valve monitors from the output of the given node type; a withdrawn
        /// selection falls back to "Not Used".
        /// </summary>
        public void RemoveAVMInfoAfterDisconnect(PropertyType outputNodeType, List<string> names)
        {
            foreach (var node in _Value.Where(n => n.OutputNodeType == outputNodeType))
            {
                foreach (var name in names)
                {
                    node.RemoveAVM(name);
                }
            }
            FirePropertyChanged();
        }

        public void ClearOutputNodeAVMValues()
        {
            foreach (var node in _Value)
            {
                node.Intialize();
            }
            FirePropertyChanged();
        }

        private void FirePropertyChanged()
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs("Value"));
            }
        }

        public override bool DoesValueMatch(Base Other)
        {
            ClosedLoopOutputs other = Other as ClosedLoopOutputs;
            return other != null
                && other._Value.Count == _Value.Count
                && _Value.Zip(other._Value, (a, b) => a.DoesMatch(b)).All(m => m);
        }

        public override Base CreateCopy()
        {
            return new ClosedLoopOutputs() { _Value = _Value.Select(n => n.CreateCopy()).ToList() };
        }
    }
}
