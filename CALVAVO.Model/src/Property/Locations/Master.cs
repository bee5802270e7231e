using System.ComponentModel;
using CALVAVO.Model.Functional;

namespace CALVAVO.Model.Property.Locations
{
    /// <summary>
    /// Where an element itself sits on the functional diagram: its page, row and column. Null
    /// until the element is placed.
    /// </summary>
    public class Master : Base, INotifyPropertyChanged
    {
        private GridPlacement _Value = new GridPlacement();

        public Master()
            : base(PropertyType.LOCATION_MASTER)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public GridPlacement Value
        {
            get { return _Value; }
            set
            {
                _Value = value;
                PropertyChangedEventHandler handler = this.PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs("Value"));
                }
            }
        }

        public override bool DoesValueMatch(Base Other)
        {
            Master other = Other as Master;
            if (other == null)
            {
                return false;
            }
            return (_Value == null) ? other._Value == null : _Value.DoesMatch(other._Value);
        }

        /// <summary>
        /// The copy gets its own placement object with the same page, row and column.
        /// </summary>
        public override Base CreateCopy()
        {
            return new Master() { _Value = (_Value == null) ? null : new GridPlacement(_Value.Page, _Value.Row, _Value.Column) };
        }
    }
}
