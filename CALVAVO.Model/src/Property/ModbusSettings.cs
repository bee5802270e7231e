/*
 * Keeps two Modbus options behind setters that raise PropertyChanged only when the value actually
 * changes. DoesValueMatch and CreateCopy work on the backing fields. SerializeToByteArray writes
 * the options as two bytes, and DeserializeFromByteArray reads them back, mapping byte 1 to one of
 * only two enum values.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using CALVAVO.Common;
using CALVAVO.Networking;

namespace CALVAVO.Model.Property
{
    /// <summary>
    /// Holds the Modbus byte and word ordering options. They serialize to two bytes.
    /// </summary>
    public class ModbusSettings : Base, INotifyPropertyChanged
    {
        private bool _SwapCharacterBytes = false;
        private NumericalFormat32Bit _NumericalFormat32Bit = NumericalFormat32Bit.SEND_LSW_THEN_MSW;

        public ModbusSettings() : base(PropertyType.MODBUS_SETTINGS)
        {
            _SwapCharacterBytes = false;
            _NumericalFormat32Bit = NumericalFormat32Bit.SEND_LSW_THEN_MSW;
        }

        public bool SwapCharacterBytes
        {
            get { return _SwapCharacterBytes; }
            set
            {
                // Assigning the current value again does nothing and raises no event.
                if (value != _SwapCharacterBytes)
                {
                    _SwapCharacterBytes = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("SwapCharacterBytes"));
                }
            }
        }

        public NumericalFormat32Bit NumericalFormat32Bit
        {
            get { return _NumericalFormat32Bit; }
            set
            {
                if (value != _NumericalFormat32Bit)
                {
                    _NumericalFormat32Bit = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("NumericalFormat32Bit"));
                }
            }
        }

        /// <summary>
        /// A null or differently typed argument fails the `is` test and returns false before the
        /// cast, so `other` is never null below.
        /// </summary>
        public override bool DoesValueMatch(Base Other)
        {
            if (!(Other is ModbusSettings)) return false;

            ModbusSettings other = Other as ModbusSettings;

            if (_SwapCharacterBytes != other._SwapCharacterBytes) return false;
            if (_NumericalFormat32Bit != other._NumericalFormat32Bit) return false;
            return true;
        }

        /// <summary>
        /// Fields are set directly on a new instance, so no PropertyChanged fires, and the copy
        /// starts with no handlers of its own.
        /// </summary>
        public override Base CreateCopy()
        {
            ModbusSettings copy = new ModbusSettings();
            copy._SwapCharacterBytes = this._SwapCharacterBytes;
            copy._NumericalFormat32Bit = this._NumericalFormat32Bit;
            return copy;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #region Serialization
        public byte[] SerializeToByteArray()
        {
            try
            {
                // ToArray is called after the writer has disposed the stream, which still works
                // for a closed MemoryStream.
                MemoryStream ms = new MemoryStream();
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    // Byte 0 is the swap flag and byte 1 is the enum value truncated to a byte.
                    bw.Write((byte)(_SwapCharacterBytes == true ? 0x01 : 0x00));
                    bw.Write((byte)(_NumericalFormat32Bit));
                }
                return ms.ToArray();
            }
            catch (Exception e)
            {
                // Any write failure is rethrown with the original exception kept as the inner
                // exception.
                throw new System.Runtime.Serialization.SerializationException("Error serializing Modbus Settings to byte array.", e);
            }
        }

        /// <summary>
        /// Fields are assigned directly, so no PropertyChanged fires. For example, {0x01, 0x05}
        /// gives swap true and MSW then LSW, while {0x02, 0x00} gives swap false and LSW then MSW.
        /// A null array also throws and is wrapped.
        /// </summary>
        public void DeserializeFromByteArray(byte[] bytes)
        {
            try
            {
                // A short array throws, and the error is wrapped as a SerializationException. Byte
                // 0 may already be applied when that happens.
                _SwapCharacterBytes = bytes[0] == 0x01;
                // Any nonzero byte 1 is read as MSW then LSW. Only 0 gives LSW then MSW.
                _NumericalFormat32Bit = bytes[1] == 0 ? NumericalFormat32Bit.SEND_LSW_THEN_MSW : NumericalFormat32Bit.SEND_MSW_THEN_LSW;
            }
            catch (Exception e)
            {
                throw new System.Runtime.Serialization.SerializationException("Error deserializing Modbus Settings from byte array.", e);
            }
        }
        #endregion
    }
}
