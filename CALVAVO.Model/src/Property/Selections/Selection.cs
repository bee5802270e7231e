using System.Collections.Generic;
using System.ComponentModel;

namespace CALVAVO.Model.Property.Selections
{
    /// <summary>
    /// A property whose value is one item picked from the project, such as a module, an input
    /// or a block. Two selections match when they hold the same item.
    /// </summary>
    public abstract class Selection<T> : Base, INotifyPropertyChanged
    {
        protected T _Value;

        protected Selection(PropertyType type)
            : base(type)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// An unchanged value raises no event.
        /// </summary>
        public T Value
        {
            get { return _Value; }
            set
            {
                if (!EqualityComparer<T>.Default.Equals(_Value, value))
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
            Selection<T> other = Other as Selection<T>;
            return other != null && other.Type == this.Type && EqualityComparer<T>.Default.Equals(other._Value, _Value);
        }
    }
}
