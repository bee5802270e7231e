/*
 * Holds a 16-bit actuation code as a property value that can be copied and compared. Assigning
 * Value raises a PropertyChanged notification named "Value".
 */
using System;
using System.ComponentModel;

namespace CALVAVO.Model.Property
{
    public class ActuationCode : Base
    {
        public ActuationCode()
            : base(PropertyType.ACTUATION_CODE)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected UInt16 _Value;

        public UInt16 Value
        {
            get { return this._Value; }
            // Notifies on every assignment, including one that leaves the value unchanged.
            set { 
                this._Value = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Value"));
                }
            }
        }

        public override Base CreateCopy()
        {
            // The copy sets the backing field directly, so no notification is raised while it is
            // built.
            return new ActuationCode()
            {
                _Value = this._Value
            };
        }

        public override bool DoesValueMatch(Base Other)
        {
            if (Other == null)
            {
                return false;
            }
            // Requires the exact same runtime type, so an instance of a derived class never
            // matches.
            if (Other.GetType() != this.GetType())
            {
                return false;
            }
            ActuationCode other = (ActuationCode)Other;
            if (this.Value != other.Value)
            {
                return false;
            }
            return true;
        }
    }
}
