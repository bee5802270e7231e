/*
 * Holds a controller's network configuration: enable flag, IPv4 address, subnet mask, gateway,
 * link option, three feature flags, a quick-set flag, a controller name and a MAC address. Setters
 * raise PropertyChanged only on a real change, and the address setters pass the new value to Copy
 * on the held object instead of storing it. UpdateSettings and CreateCopy carry over every field
 * except the MAC address. The serialization pair writes and reads the flags and addresses in one
 * fixed byte order, leaving out the name and the MAC.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using CALVAVO.Common;
using CALVAVO.Networking;
using CALVAVO.Networking2;

namespace CALVAVO.Model.Property
{
    public class EthernetSettings : Base, INotifyPropertyChanged
    {
        /// <summary>
        /// Longest ControllerName accepted, counted after null characters are stripped; a longer
        /// name is ignored without an exception or event.
        /// </summary>
        public static readonly int MAX_CONTROLLER_NETWORK_NAME = 31;

        private bool _EthernetEnabled = true;
        private IPv4Address _IPAddress;
        private IPv4Address _SubnetMask;
        private IPv4Address _GatewayAddress;
        private LinkOptionType _LinkOption;
        private bool _quickSetIPFlag;
        private bool _CveEnabled = false;
        private bool _LveEnabled = false;
        private bool _ddEnabled = false;
        private string _ControllerName = "";
        /// <summary>
        /// Takes no part in matching, UpdateSettings, CreateCopy or serialization.
        /// </summary>
        private MACAddress _MacAddress = new MACAddress();

        public EthernetSettings() : base(PropertyType.ETHERNET_SETTINGS)
        {
            _EthernetEnabled = true;
            _IPAddress = new IPv4Address(192, 168, 0, 128);
            _SubnetMask = new IPv4Address(255, 255, 255, 0);
            _GatewayAddress = new IPv4Address(0, 0, 0, 0);
            _LinkOption = LinkOptionType.AUTO_NEGOTIATE;
            // Goes through the setter, but the flag already starts false, so no event is raised.
            QuickSetIPFlag = false;
            _CveEnabled = false;
            _LveEnabled = false;
            _ddEnabled = false;
            _ControllerName = "";
        }

        public bool EthernetEnabled
        {
            get { return _EthernetEnabled; }
            set
            {
                if (value != _EthernetEnabled)
                {
                    _EthernetEnabled = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("EthernetEnabled"));
                }
            }
        }

        public IPv4Address IPAddress
        {
            get { return _IPAddress; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");

                if (_IPAddress != value)
                {
                    // The held instance is updated through Copy, so the caller's object is not
                    // kept by this property.
                    _IPAddress.Copy(value);
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("IPAddress"));
                }
            }
        }

        public IPv4Address SubnetMask
        {
            get { return _SubnetMask; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");

                if (_SubnetMask != value)
                {
                    _SubnetMask.Copy(value);
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("SubnetMask"));
                }
            }
        }

        public IPv4Address GatewayAddress
        {
            get { return _GatewayAddress; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");

                if (_GatewayAddress != value)
                {
                    _GatewayAddress.Copy(value);
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("GatewayAddress"));
                }
            }
        }

        public LinkOptionType LinkOption
        {
            get { return _LinkOption; }
            set
            {
                if (_LinkOption != value)
                {
                    _LinkOption = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("LinkOption"));
                }
            }
        }

        public bool QuickSetIPFlag
        {
            get { return _quickSetIPFlag; }
            set
            {
                if (_quickSetIPFlag != value)
                {
                    _quickSetIPFlag = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("QuickSetIPFlag"));
                }
            }
        }
        public bool CveEnabled
        {
            get { return _CveEnabled; }
            set
            {
                if (_CveEnabled != value)
                {
                    _CveEnabled = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("CveEnabled"));
                }
            }
        }
        public bool LveEnabled
        {
            get { return _LveEnabled; }
            set
            {
                if (_LveEnabled != value)
                {
                    _LveEnabled = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("LveEnabled"));
                }
            }
        }
        public bool ddEnabled
        {
            get { return _ddEnabled; }
            set
            {
                if (_ddEnabled != value)
                {
                    _ddEnabled = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("ddEnabled"));
                }
            }
        }

        public string ControllerName
        {
            get { return _ControllerName; }
            set
            {
                // Null characters are removed before the length test, so a name padded with "\0"
                // can still fit; e.g. a 40-character name is silently left unapplied. A null value
                // throws here.
                value = value.Replace("\0", string.Empty);
                if (_ControllerName != value && value.Length <= MAX_CONTROLLER_NETWORK_NAME)
                {
                    _ControllerName = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("ControllerName"));
                }
            }
        }

        public override bool DoesValueMatch(Base Other)
        {
            if (!(Other is EthernetSettings)) return false;

            EthernetSettings other = Other as EthernetSettings;

            if (_EthernetEnabled != other._EthernetEnabled) return false;
            if (_IPAddress != other._IPAddress) return false;
            if (_SubnetMask != other._SubnetMask) return false;
            if (_GatewayAddress != other._GatewayAddress) return false;
            if (_LinkOption != other._LinkOption) return false;
            if (QuickSetIPFlag != other.QuickSetIPFlag) return false;
            if (CveEnabled != other.CveEnabled) return false;
            if (LveEnabled != other.LveEnabled) return false;
            if (ddEnabled != other.ddEnabled) return false;
            // Uses ordinal string equality; MacAddress is not compared.
            if (ControllerName != other.ControllerName) return false;
            return true;
        }

        /// <summary>
        /// Assigns fields directly, so no PropertyChanged is raised and bound listeners are not
        /// told of the new values; MacAddress is left unchanged.
        /// </summary>
        public void UpdateSettings(EthernetSettings networkSettings)
        {
            _EthernetEnabled = networkSettings._EthernetEnabled;
            _IPAddress.Copy(networkSettings._IPAddress);
            _SubnetMask.Copy(networkSettings._SubnetMask);
            _GatewayAddress.Copy(networkSettings._GatewayAddress);
            _LinkOption = networkSettings._LinkOption;
            _quickSetIPFlag = networkSettings._quickSetIPFlag;
            _CveEnabled = networkSettings._CveEnabled;
            _LveEnabled = networkSettings._LveEnabled;
            _ddEnabled = networkSettings._ddEnabled;
            _ControllerName = networkSettings._ControllerName;
        }

        public override Base CreateCopy()
        {
            // The new object's constructor creates its own address objects, and Copy fills those,
            // so the copy does not hold this object's address instances.
            EthernetSettings copy = new EthernetSettings();
            copy._EthernetEnabled = _EthernetEnabled;
            copy._IPAddress.Copy(_IPAddress);
            copy._SubnetMask.Copy(_SubnetMask);
            copy._GatewayAddress.Copy(_GatewayAddress);
            copy._LinkOption = _LinkOption;
            copy._quickSetIPFlag = _quickSetIPFlag;
            copy._CveEnabled = _CveEnabled;
            copy._LveEnabled = _LveEnabled;
            copy._ddEnabled = _ddEnabled;
            copy._ControllerName = _ControllerName;
            return copy;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public MACAddress MacAddress 
        {
            get { return _MacAddress; }
            // Plain assignment, with no null check and no change event, unlike the other setters.
            set { _MacAddress = value; }
        }

        #region Serialization
        public byte[] SerializeToByteArray()
        {
            try
            {
                // The stream can still be read after the BinaryWriter disposes it, because
                // MemoryStream.ToArray also works on a closed stream.
                MemoryStream ms = new MemoryStream();
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    // DeserializeFromByteArray reads these fields back from offsets 0, 4 and 8,
                    // the enable flag from 12, the link option from 13-14, the quick-set flag from
                    // 15 and the feature flags from 16-18.
                    bw.Write(_IPAddress.AddressBytes, 0, Convert.ToInt32(IPv4Address.ADDRESS_SIZE_BYTES));
                    bw.Write(_SubnetMask.AddressBytes, 0, Convert.ToInt32(IPv4Address.ADDRESS_SIZE_BYTES));
                    bw.Write(_GatewayAddress.AddressBytes, 0, Convert.ToInt32(IPv4Address.ADDRESS_SIZE_BYTES));
                    // Each flag becomes one byte, 0x01 for true and 0x00 for false.
                    bw.Write((byte)(_EthernetEnabled == true ? 0x01 : 0x00));
                    // Only the first two bytes of the link option's serialized form are written.
                    bw.Write((new LinkOption(_LinkOption).SerializeToByteArray()), 0, 2);
                    bw.Write((byte)(_quickSetIPFlag == true ? 0x01 : 0x00));

                    bw.Write((byte)(_CveEnabled == true ? 0x01 : 0x00));
                    bw.Write((byte)(_LveEnabled == true ? 0x01 : 0x00));
                    bw.Write((byte)(_ddEnabled == true ? 0x01 : 0x00));
                }
                return ms.ToArray();
            }
            catch (Exception e)
            {
                throw new System.Runtime.Serialization.SerializationException("Error serializing Network Settings to byte array.", e);
            }
        }

        /// <summary>
        /// Overwrites fields directly, without PropertyChanged, and leaves ControllerName and
        /// MacAddress untouched.
        /// </summary>
        public void DeserializeFromByteArray(byte[] bytes)
        {
            try
            {
                // Unlike the setters, this assigns new address objects, so references obtained
                // earlier from the getters keep the old values.
                _IPAddress = new IPv4Address(BitConverter.ToUInt32(bytes.CopyToWithReversed(0, 4), 0));
                _SubnetMask = new IPv4Address(BitConverter.ToUInt32(bytes.CopyToWithReversed(4, 4), 0));
                _GatewayAddress = new IPv4Address(BitConverter.ToUInt32(bytes.CopyToWithReversed(8, 4), 0));
                // Only 0x01 reads as true; any other byte, e.g. 0x02, gives false.
                _EthernetEnabled = bytes[12] == 0x01;

                // The two link option bytes are passed separately to LinkOption, which maps them
                // back to a LinkOptionType.
                _LinkOption = new LinkOption((ushort)bytes[13], (ushort)bytes[14]).LinkOptionType;

                _quickSetIPFlag = bytes[15] == 0x01;

                _CveEnabled = bytes[16] == 0x01;
                _LveEnabled = bytes[17] == 0x01;
                _ddEnabled = bytes[18] == 0x01;
            }
            catch (Exception e)
            {
                // A buffer shorter than 19 bytes fails on an index and surfaces here, wrapped with
                // the original error; fields assigned before the failure keep their new values.
                throw new System.Runtime.Serialization.SerializationException("Error deserializing Network Settings from byte array.", e);
            }            
        }
        #endregion
    }
}
