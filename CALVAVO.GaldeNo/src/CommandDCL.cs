/*
 * Reads one record from the device's configuration log. CommandDCL sends the 16-bit LogIndex and
 * checks that the reply echoes it. It then decodes three fixed-width ASCII fields ended by a zero
 * byte, a user number and a 32-bit CRC into an immutable ConfigurationLogRecord exposed through
 * LogRecord.
 */
using System;
using System.IO;

namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// Holds one decoded log entry; every value is set once in the constructor.
    /// </summary>
    public class ConfigurationLogRecord
    {
        private readonly string _ConfigurationDate;
        private readonly string _ConfigurationTime;
        private readonly byte _ConfigurationUserNumber;
        private readonly string _ConfigurationName;
        private readonly UInt32 _ConfigurationCRC;

        public ConfigurationLogRecord(string configurationDate, string configurationTime, string configurationName, UInt32 configurationCRC, byte configurationUserNumber)
        {
            _ConfigurationDate = configurationDate;
            _ConfigurationTime = configurationTime;
            _ConfigurationUserNumber = configurationUserNumber;
            _ConfigurationName = configurationName;
            _ConfigurationCRC = configurationCRC;
        }

        public string ConfigurationDate
        {
            get
            {
                return _ConfigurationDate;
            }
        }
        public string ConfigurationTime
        {
            get
            {
                return _ConfigurationTime;
            }
        }
        public string ConfiguationName
        {
            get
            {
                return _ConfigurationName;
            }
        }
        public UInt32 ConfigurationCRC
        {
            get
            {
                return _ConfigurationCRC;
            }
        }
        public byte ConfigurationUserNumber
        {
            get
            {
                // Reports the stored value plus one. A raw value of 255 (unset) wraps to 0.
                return unchecked((byte)(_ConfigurationUserNumber + 1));
            }
        }
    }
    public class CommandDCL : CommandBase
    {
        // Public constants are not accessible through interfaces, so this module used namespace constants outside of the class scope
        public static readonly byte COMMAND_ID = Convert.ToByte('\x77');
        /// <summary>
        /// 2-byte success code + echoed index (2) + date (12) + time (8) + user number (1) + name
        /// (20) + CRC (4) = 49.
        /// </summary>
        public static readonly ushort EXPECTED_DATA_SIZE = 49;

        #region Constants and Configuration
        private ushort _LogIndex;
        private readonly byte[] _TXData = new byte[2];  // See CreateCommand
        #endregion

        #region Response Properties
        private ConfigurationLogRecord _LogRecord;
        #endregion

        #region Constructor
        public CommandDCL() : base(COMMAND_ID, EXPECTED_DATA_SIZE, SuccessCodeOption.INCLUDED)
        {
        }
        #endregion

        #region Method Overrides
        public override void CreateCommand(byte txAddress)
        {
            BinaryWriter txByteWriter = new BinaryWriter(new MemoryStream(_TXData, 0, 2));

            txByteWriter.Write(_LogIndex);

            SetTXFrame(txAddress, _TXData, 2);   // prepares TX frame to go out when Client.SendCommand is called
        }

        public override string ErrorDetails()
        {
            return string.Empty;
        }

        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {
            string configurationDate = "";
            string configurationTime = "";
            string configurationName = "";
            UInt32 configurationCRC = 0;
            byte configurationUserNumber = 0;
            byte rxByte;
            bool endOfAsciiString = false;

            // On a mismatched echo the method returns before building a record, so LogRecord keeps
            // the previous successful read, or null if there was none.
            if (rxByteReader.ReadUInt16() != _LogIndex)
            {
                return ResultCode.COMMAND_RESPONSE_DFL_FAULT_NUMBER_MISMATCH;
            }

            endOfAsciiString = false;

            // Each field reads its full width even after a zero byte, keeping the reader aligned
            // with the next field, but characters after the first zero are dropped. For example,
            // bytes A, B, 0, C give AB, and a field with no zero keeps all 12 characters.
            for (int index = 0; index < 12; index++)
            {
                rxByte = rxByteReader.ReadByte();
                if (rxByte == 0)
                {
                    endOfAsciiString = true;
                }
                if (!endOfAsciiString)
                {
                    // Convert.ToChar maps each byte to the character with the same code, so bytes
                    // above 127 become Latin-1 characters rather than being rejected.
                    configurationDate += Convert.ToChar(rxByte);
                }
            }

            endOfAsciiString = false;

            for (int index = 0; index < 8; index++)
            {
                rxByte = rxByteReader.ReadByte();
                if (rxByte == 0)
                {
                    endOfAsciiString = true;
                }
                if (!endOfAsciiString)
                {
                    configurationTime += Convert.ToChar(rxByte);
                }
            }

            // Stored raw; the record's ConfigurationUserNumber property adds one when read.
            configurationUserNumber = rxByteReader.ReadByte();

            endOfAsciiString = false;

            for (int index = 0; index < 20; index++)
            {
                rxByte = rxByteReader.ReadByte();
                if (rxByte == 0)
                {
                    endOfAsciiString = true;
                }
                if (!endOfAsciiString)
                {
                    configurationName += Convert.ToChar(rxByte);
                }
            }

            configurationCRC = rxByteReader.ReadUInt32();

            // Each successful read builds a new record, so a previously obtained LogRecord object
            // keeps its old values.
            _LogRecord = new ConfigurationLogRecord(configurationDate, configurationTime, configurationName, configurationCRC, configurationUserNumber);

            return ResultCode.OK;
        }
        #endregion

        public ushort LogIndex
        {
            get
            {
                return _LogIndex;
            }
            // Takes effect only for frames built afterwards, but the echo check in
            // ProcessResponsePayload also compares against the current value.
            set
            {
                if (value != _LogIndex)
                {
                    _LogIndex = value;
                }
            }
        }
        public ConfigurationLogRecord LogRecord
        {
            get
            {
                return _LogRecord;
            }
        }
    }
}
