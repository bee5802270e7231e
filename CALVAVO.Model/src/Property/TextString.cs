using System.ComponentModel;

namespace CALVAVO.Model.Property
{
    /// <summary>
    /// A text value with the length range editors must keep it in.
    /// </summary>
    public abstract class TextString : Base, INotifyPropertyChanged
    {
        /// <summary>
        /// The length range is not enforced here; the Value setter accepts text of any length.
        /// </summary>
        private readonly int _MinimumLength;
        private readonly int _MaximumLength;
        protected string _Value;

        protected TextString(PropertyType type, string initialValue, int minimumLength, int maximumLength)
            : base(type)
        {
            // A null initial value becomes empty, but the Value setter still accepts null.
            _Value = initialValue ?? string.Empty;
            _MinimumLength = minimumLength;
            _MaximumLength = maximumLength;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int MinimumLength { get { return _MinimumLength; } }

        public int MaximumLength { get { return _MaximumLength; } }

        /// <summary>
        /// An unchanged value raises no event.
        /// </summary>
        public string Value
        {
            get { return _Value; }
            set
            {
                // Ordinal string comparison: a change in case counts as a change.
                if (_Value != value)
                {
                    _Value = value;
                    PropertyChangedEventHandler handler = this.PropertyChanged;
                    if (handler != null)
                    {
                        handler(this, new PropertyChangedEventArgs("Value"));
                    }
                }
            }
        }

        public override bool DoesValueMatch(Base Other)
        {
            TextString other = Other as TextString;
            // The Type is compared, so two different text properties holding the same text do not
            // match.
            return other != null && other.Type == this.Type && other._Value == this._Value;
        }
    }
}
