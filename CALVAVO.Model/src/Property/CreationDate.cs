/*
 * Stores one date and time, set by default to the moment the instance is constructed, and raises
 * PropertyChanged when the Value setter changes it. DoesValueMatch needs the same class and an
 * exactly equal DateTime; CreateCopy writes the backing field directly, so copying raises no
 * event.
 */
using System;

namespace CALVAVO.Model.Property
{
    public class CreationDate : CALVAVO.Model.Property.Base, System.ComponentModel.INotifyPropertyChanged
    {
        protected DateTime _Value = DateTime.Now;

        public CreationDate() : base(CALVAVO.Model.PropertyType.CREATION_DATE)
        {

        }

        public DateTime Value
        {
            get
            {
                return _Value;
            }

            set
            {
                // Assigning the value already held changes nothing and raises no event.
                if (_Value != value)
                {
                    _Value = value;

                    // Raise the event.
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Value"));
                    }
                }
            }
        }

        public override bool DoesValueMatch(Property.Base Other)
        {
            // See if this property is even the same type.
            if (!(Other is CreationDate)) return false;

            // Ok, now see if the values match.
            if ((Other as CreationDate)._Value != _Value) return false;

            return true;
        }

        public override Property.Base CreateCopy()
        {
            return new CreationDate()
            {
                _Value = _Value,
            };
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
