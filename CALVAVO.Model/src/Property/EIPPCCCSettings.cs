/*
 * Holds three communication settings: a byte-swap flag, a 32-bit word order and a string length
 * type. Each setter raises PropertyChanged only when the new value differs from the stored one.
 * DoesValueMatch and CreateCopy read and write the backing fields directly, so comparing and
 * copying raise no events. SerializeToByteArray packs the settings into three bytes in a fixed
 * order. DeserializeFromByteArray reads the same positions back into the fields, also without
 * change notifications.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using CALVAVO.Model;

namespace CALVAVO.Model.Property
{
    public class EIPPCCCSettings : CALVAVO.Model.Property.Base, System.ComponentModel.INotifyPropertyChanged
    {
        private bool _SwapCharacterBytes;
        private NumericalFormat32Bit _NumericalFormat32Bit = NumericalFormat32Bit.SEND_LSW_THEN_MSW;
        private StringLengthType _StringLengthType = StringLengthType.LENGTH_32_BIT;

        public EIPPCCCSettings() : base(PropertyType.EIP_PCCC_SETTINGS) { }

        public bool SwapCharacterBytes
        {
            get
            {
                return _SwapCharacterBytes;
            }

            set
            {
                if (value != _SwapCharacterBytes)
                {
                    _SwapCharacterBytes = value;

                    // Raise the event.
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SwapCharacterBytes"));
                    }
                }
            }
        }

        public NumericalFormat32Bit NumericalFormat32Bit
        {
            get
            {
                return _NumericalFormat32Bit;
            }

            set
            {
                if (value != _NumericalFormat32Bit)
                {
                    _NumericalFormat32Bit = value;

                    // Raise the event.
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("NumericalFormat32Bit"));
                    }
                }
            }
        }

        public StringLengthType StringLengthType
        {
            get
            {
                return _StringLengthType;
            }

            set
            {
                if (value != _StringLengthType)
                {
                    _StringLengthType = value;

                    // Raise the event.
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("StringLengthType"));
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for any other property class. Otherwise it returns true only when all
        /// three settings are equal.
        /// </summary>
        public override bool DoesValueMatch(Property.Base Other)
        {
            // See if this property is even the same type.
            if (!(Other is EIPPCCCSettings)) return false;

            // Ok, now see if the values match.
            EIPPCCCSettings TypedOther = Other as EIPPCCCSettings;
            if (_SwapCharacterBytes != TypedOther._SwapCharacterBytes) return false;
            if (_NumericalFormat32Bit != TypedOther._NumericalFormat32Bit) return false;
            if (_StringLengthType != TypedOther._StringLengthType) return false;

            return true;
        }

        public override Property.Base CreateCopy()
        {
            return new EIPPCCCSettings()
            {
                _SwapCharacterBytes = _SwapCharacterBytes,
                _NumericalFormat32Bit = _NumericalFormat32Bit,
                _StringLengthType = _StringLengthType,
            };
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public byte[] SerializeToByteArray()
		{
			try
			{
				MemoryStream MemStream = new MemoryStream();
				using (BinaryWriter writer = new BinaryWriter(MemStream))
				{
					// Byte 0 is the flag: 1 for true, 0 for false.
					writer.Write((byte)(_SwapCharacterBytes ? 1 : 0));
					// Byte 1 is the numeric value of the word-order enum and byte 2 that of the
					// string-length enum. Both are narrowed to one byte each.
					writer.Write((byte)_NumericalFormat32Bit);
					writer.Write((byte)_StringLengthType);
				}

				// MemoryStream.ToArray still returns the written data after disposing the writer
				// has closed the stream, so reading it here outside the using block is valid. The
				// result is always three bytes long.
				return MemStream.ToArray();
			}
			catch (Exception Ex)
			{
				// Any failure while writing is rethrown as a SerializationException, with the
				// original exception kept as its inner exception.
				throw new SerializationException("Error serializing Ethernet/IP and PCCC Settings to byte array.", Ex);
			}
		}

		public void DeserializeFromByteArray(byte[] bytes)
		{
			try
			{
                // Only a byte of exactly 1 reads as true. For example, 2 reads as false even
                // though it is nonzero.
                _SwapCharacterBytes = (bytes[0] == 1);
                // Any nonzero byte maps to enum value 1 and zero maps to 0. For example, a stored
                // 5 becomes 1, so only the enum members with values 0 and 1 can come out of
                // deserialization.
                _NumericalFormat32Bit = (NumericalFormat32Bit)(bytes[1] == 0 ? 0 : 1);
                _StringLengthType = (StringLengthType)(bytes[2] == 0 ? 0 : 1);
			}
			catch (Exception Ex)
			{
                // A null array or one shorter than three bytes fails at an index access and lands
                // here. Fields assigned before the failing index keep their new values; for
                // example, with two bytes the first two settings are already updated.
                throw new SerializationException("Error deserializing Ethernet/IP and PCCC Settings from byte array.", Ex);
            }
		}
    }
}
