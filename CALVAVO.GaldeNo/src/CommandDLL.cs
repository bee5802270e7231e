/*
 * Requests one log record by index with command 0x75 and decodes the reply into a FaultLogRecord.
 * The request and reply layouts are the same as CommandDFL's. LogIndex is sent as two
 * little-endian bytes and must still hold the same value when the reply is processed, because the
 * echoed index is compared against it. LogRecord stays null until a reply is accepted.
 */
using System;
using System.IO;
using CALVAVO.Device;

namespace CALVAVO.GaldeNo
{
    public class CommandDLL : CommandBase
    {
        public static readonly byte COMMAND_ID = 0x75;

        public static readonly ushort EXPECTED_DATA_SIZE = 29;

        ushort _LogIndex = 0;
        FaultLogRecord _LogRecord;
        /// <summary>
        /// Reused request buffer; each CreateCommand call overwrites both bytes with the current
        /// index.
        /// </summary>
        readonly byte[] _TXData = new byte[2]; 

        public CommandDLL()
            :base(COMMAND_ID, EXPECTED_DATA_SIZE, SuccessCodeOption.INCLUDED)
        { }

        public override void CreateCommand(byte txAddress)
        {     
            BinaryWriter txByteWriter = new BinaryWriter(new MemoryStream(_TXData,0,2));        

            txByteWriter.Write(_LogIndex);
            SetTXFrame(txAddress, _TXData, 2);
        }

        public override string ErrorDetails()
        {
            return string.Empty;
        }

        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {
            // The fields read total 27 bytes, two fewer than EXPECTED_DATA_SIZE. Every command in
            // this set that uses SuccessCodeOption.INCLUDED shows the same two-byte gap.
            ushort logIndex;
            UInt32 timestamp;
            ushort errorNumber;
            ushort errorParameter1;
            ushort errorParameter2;
            string errorString;
            byte errorStringTerminator;
            bool nulFound = false;

            // Check the Fault number
            logIndex = rxByteReader.ReadUInt16();
            // A mismatch is reported with the same COMMAND_RESPONSE_DFL_FAULT_NUMBER_MISMATCH code
            // that CommandDFL uses. Nothing is decoded in that case.
            if (logIndex != _LogIndex)
            {
                return ResultCode.COMMAND_RESPONSE_DFL_FAULT_NUMBER_MISMATCH;
            }

            ushort version = rxByteReader.ReadUInt16();

            timestamp = rxByteReader.ReadUInt32();

            errorNumber = rxByteReader.ReadUInt16();

            errorParameter1 = rxByteReader.ReadUInt16();

            errorParameter2 = rxByteReader.ReadUInt16();
 
            errorString = "";
            nulFound = false;
            // Reads exactly 12 bytes whatever their content and keeps characters only up to the
            // first zero byte. With all 12 bytes non-zero, the string is 12 characters long.
            for (int i = 0; i < 12; i++)
            {
                byte b = rxByteReader.ReadByte();
                if (b == 0x00) nulFound = true;
                if (!nulFound)
                {
                    errorString += Convert.ToChar(b).ToString();
                }
            }

            errorStringTerminator = rxByteReader.ReadByte();

            _LogRecord = new FaultLogRecord(version, timestamp, errorNumber, errorParameter1, errorParameter2, errorString, errorStringTerminator);

            return ResultCode.OK;
        }

        public ushort LogIndex { 
              get { return _LogIndex; }
              set
              {
                  if (value != _LogIndex)
                      _LogIndex = value;
              }
        }

        public FaultLogRecord LogRecord
        {
            get { return _LogRecord; }
        }
    }
}
