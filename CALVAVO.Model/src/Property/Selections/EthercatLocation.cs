using System;
using System.ComponentModel;

namespace CALVAVO.Model.Property.Selections
{
    /// <summary>
    /// Where a virtual status output sits in the EtherCAT data: a group and an index in it.
    /// </summary>
    public class EthercatLocation : Base, INotifyPropertyChanged
    {
        /// <summary>
        /// The groups of the EtherCAT data; the values are written to project files.
        /// </summary>
        public enum EthercatGroup
        {
            FAULTS,
            INPUTS,
            OUTPUTS,
            USER_DEFINED
        }

        /// <summary>
        /// A group and index pair. It converts to and from a uint holding the group in the upper
        /// bits and the index in the low 16 bits.
        /// </summary>
        public struct EthercatLocationValue : IEquatable<EthercatLocationValue>
        {
            private readonly EthercatGroup _Group;
            private readonly int _Index;

            public EthercatLocationValue(EthercatGroup group, int index)
            {
                _Group = group;
                _Index = index;
            }

            public EthercatGroup Group { get { return _Group; } }

            public int Index { get { return _Index; } }

            /// <summary>
            /// Slot (1 to 12) and bit (0 to 31) of this location in the table of 12 slots of 32 bits
            /// that lists the groups as USER_DEFINED, FAULTS, INPUTS, OUTPUTS (64, 64, 160 and 96
            /// locations); e.g. INPUTS index 40 is slot 6, bit 8.
            /// </summary>
            public int UserSlot { get { return TablePosition / 32 + 1; } }

            public int UserBit { get { return TablePosition % 32; } }

            private int TablePosition
            {
                get
                {
                    switch (_Group)
                    {
                        case EthercatGroup.USER_DEFINED: return _Index;
                        case EthercatGroup.FAULTS: return 64 + _Index;
                        case EthercatGroup.INPUTS: return 128 + _Index;
                        default: return 288 + _Index;
                    }
                }
            }

            public bool Equals(EthercatLocationValue other)
            {
                return _Group == other._Group && _Index == other._Index;
            }

            public override bool Equals(object obj)
            {
                return obj is EthercatLocationValue && Equals((EthercatLocationValue)obj);
            }

            public override int GetHashCode()
            {
                return ((int)_Group << 16) ^ _Index;
            }

            public override string ToString()
            {
                return string.Format("{0}[{1}]", _Group, _Index);
            }

            public static bool operator ==(EthercatLocationValue a, EthercatLocationValue b)
            {
                return a.Equals(b);
            }

            public static bool operator !=(EthercatLocationValue a, EthercatLocationValue b)
            {
                return !a.Equals(b);
            }

            public static explicit operator uint(EthercatLocationValue value)
            {
                return ((uint)value._Group << 16) | (uint)(value._Index & 0xFFFF);
            }

            public static implicit operator EthercatLocationValue(uint value)
            {
                return new EthercatLocationValue((EthercatGroup)(value >> 16), (int)(value & 0xFFFF));
            }
        }

        private EthercatLocationValue _Value;

        public EthercatLocation()
            : base(PropertyType.SELECTION_ETHERCAT_LOCATION)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public EthercatLocationValue Value
        {
            get { return _Value; }
            set
            {
                if (_Value != value)
                {
                    _Value = value;
                    FirePropertyChanged();
                }
            }
        }

        public EthercatGroup Group
        {
            get { return _Value.Group; }
            set { Value = new EthercatLocationValue(value, _Value.Index); }
        }

        public int Index
        {
            get { return _Value.Index; }
            set { Value = new EthercatLocationValue(_Value.Group, value); }
        }

        private void FirePropertyChanged()
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs("Value"));
                handler(this, new PropertyChangedEventArgs("Group"));
                handler(this, new PropertyChangedEventArgs("Index"));
            }
        }

        public override bool DoesValueMatch(Base Other)
        {
            EthercatLocation other = Other as EthercatLocation;
            return other != null && other._Value == _Value;
        }

        public override Base CreateCopy()
        {
            return new EthercatLocation() { _Value = this._Value };
        }
    }
}
