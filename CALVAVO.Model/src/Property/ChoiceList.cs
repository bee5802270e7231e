/*
 * Restricts a property to one value from a fixed list and remembers the starting value so that
 * ResetProperty can restore it. The constructor and the Value setter both reject null and values
 * outside the list. The setter raises PropertyChanged only when the uppercased ToString text
 * differs from the current value, and DoesValueMatch compares that same uppercased text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CALVAVO.Model.Property
{
    public abstract class ChoiceList<T> : Base, INotifyPropertyChanged, IResettableProperty
    {
        protected T _Value;
        /// <summary>
        /// ToList snapshots the constructor's sequence, so later changes to the caller's collection
        /// do not alter the allowed values.
        /// </summary>
        protected readonly List<T> _ValidValues;
        protected readonly T _OriginalValue;
        
        protected ChoiceList(PropertyType type, IEnumerable<T> validValues, T initialValue) : base(type)
        {
            if (validValues == null) throw new ArgumentNullException("validValues");
            if (initialValue == null) throw new ArgumentNullException("initialValue");
            // validValues is enumerated here and again by ToList below, so it must be a sequence
            // that can be enumerated twice.
            if (!validValues.Contains(initialValue)) throw new Exception("initialValue not in validValues");
            
            _Value = initialValue;
            _OriginalValue = initialValue;

            _ValidValues = validValues.ToList();
        }

        #region Properties

        public List<T> ValidValues
        {
            get { return _ValidValues; }
        }

        public void ResetProperty(Project project)
        {
            // Goes through the Value setter, so validation runs, and an event fires only if the
            // current value's text differs from the original; the project argument is not used.
            Value = _OriginalValue;
        }

        /// <summary>
        /// The real object we want to play with
        /// </summary>
        public T Value
        {
            get { return _Value; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");

                // Membership uses List.Contains, which relies on the type's Equals, while the
                // change check below compares text.
                if (!_ValidValues.Contains(value))
                    throw new ArgumentException("new value is not in the list of valid values");

                // N.B. don't use == here because that constitutes a reference comparison
                if (_Value.ToString().ToUpper() != value.ToString().ToUpper())
                {
                    _Value = value;
                    FirePropertyChanged("Value");
                }
            }
        }
        #endregion


        public override bool DoesValueMatch(Base Other)
        {
            if (!(Other is ChoiceList<T>)) return false;
            // Case-insensitive text comparison, e.g. values printing as "Auto" and "AUTO" match;
            // any ChoiceList of the same T matches, whatever its subclass.
            if ((Other as ChoiceList<T>)._Value.ToString().ToUpper() != this._Value.ToString().ToUpper()) return false;
            return true;
        }

        /// <summary>
        /// Lets subclasses raise PropertyChanged under any name, because the event itself can only
        /// be invoked from inside this class.
        /// </summary>
        protected void FirePropertyChanged(string propertyID)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyID));
        }

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
