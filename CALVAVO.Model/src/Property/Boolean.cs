/*
 * Holds one bool as a typed property and raises PropertyChanged for "Value" on every write.
 * DoesValueMatch succeeds only when the other property is also a Boolean holding the same value.
 */
using System;
using System.ComponentModel;

namespace CALVAVO.Model.Property
{
    public abstract class Boolean : Base, INotifyPropertyChanged
    {
        #region Data
        protected bool _Value;
        #endregion

        public Boolean(PropertyType type, bool initialValue)
            : base(type)
        {
            _Value = initialValue;
        }

        #region Properties
        public bool Value
        {
            get { return _Value; }
            set
            {
                // Unlike the other setters in this namespace, this one does not compare first, so
                // assigning the current value still notifies listeners.
                _Value = value;

                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Value"));
            }
        }
        #endregion

        #region Methods

        public override bool DoesValueMatch(Base Other)
        {
            // Any Boolean subclass qualifies, so two different Boolean-derived properties with
            // equal values count as matching.
            if (!(Other is Boolean)) return false;
            if ((Other as Boolean)._Value != this._Value) return false;
            return true;
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
