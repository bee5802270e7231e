using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CALVAVO.Model.Property
{
    /// <summary>
    /// One press state and what each of the three light colours does while the press is in it.
    /// </summary>
    public class PressControl3ColorEvent
    {
        public PressControlColorConfig Parent { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public PressControlEventOPValue C1Value { get; set; }
        public PressControlEventOPValue C2Value { get; set; }
        public PressControlEventOPValue C3Value { get; set; }

        public bool DoesMatch(PressControl3ColorEvent other)
        {
            return other != null && other.Id == Id && other.Name == Name
                && other.C1Value == C1Value && other.C2Value == C2Value && other.C3Value == C3Value;
        }
    }

    /// <summary>
    /// The three-colour status light settings of a press control status output: one entry per
    /// press state.
    /// </summary>
    public class PressControlColorConfig : Base, INotifyPropertyChanged
    {
        /// <summary>
        /// The press states a light can show, in the order they are numbered.
        /// </summary>
        private static readonly string[] _EventNames =
        {
            "Run", "Safety Stop", "SQS Stop", "PIP Back Check", "Waiting For Reset", "OP Fault", "System Fault"
        };

        private List<PressControl3ColorEvent> _Value = new List<PressControl3ColorEvent>();

        public PressControlColorConfig()
            : base(PropertyType.PRESS_CONTROL_COLOR_CONFIG)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public List<PressControl3ColorEvent> Value
        {
            get { return _Value; }
            set
            {
                _Value = value ?? new List<PressControl3ColorEvent>();
                foreach (var e in _Value)
                {
                    e.Parent = this;
                }
                PropertyChangedEventHandler handler = this.PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs("Value"));
                }
            }
        }

        /// <summary>
        /// Starts a fresh list with every press state and all colours off.
        /// </summary>
        public void InitializeEventList()
        {
            Value = _EventNames.Select((name, id) => new PressControl3ColorEvent { Id = id, Name = name }).ToList();
        }

        public override bool DoesValueMatch(Base Other)
        {
            PressControlColorConfig other = Other as PressControlColorConfig;
            return other != null
                && other._Value.Count == _Value.Count
                && _Value.Zip(other._Value, (a, b) => a.DoesMatch(b)).All(m => m);
        }

        public override Base CreateCopy()
        {
            var copy = new PressControlColorConfig();
            copy._Value = _Value.Select(e => new PressControl3ColorEvent
            {
                Parent = copy,
                Id = e.Id,
                Name = e.Name,
                C1Value = e.C1Value,
                C2Value = e.C2Value,
                C3Value = e.C3Value
            }).ToList();
            return copy;
        }
    }
}
