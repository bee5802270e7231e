/*
 * Requests one fault log record by index and decodes the reply into a FaultLogRecord. The caller
 * sets LogIndex, and CreateCommand writes it as a two-byte request payload. ProcessResponsePayload
 * checks that the reply echoes the same index before decoding the rest, so LogIndex must not
 * change between sending and processing. LogRecord holds the last accepted record and is null
 * until a reply is accepted.
 */
using System;
using System.IO;
using CALVAVO.Device;

namespace CALVAVO.GaldeNo
{
    public class CommandDFL : CommandBase
    {
        public static readonly byte COMMAND_ID = 0x67;

        public static readonly ushort EXPECTED_DATA_SIZE = 29;

        ushort _LogIndex = 0;
        FaultLogRecord _LogRecord;
        /// <summary>
        /// Two-byte request buffer reused by every CreateCommand call; it only ever holds LogIndex.
        /// </summary>
        readonly byte[] _TXData = new byte[2]; 

        public CommandDFL()
            :base(COMMAND_ID, EXPECTED_DATA_SIZE, SuccessCodeOption.INCLUDED)
        { }

        public override void CreateCommand(byte txAddress)
        {     
            // The MemoryStream wraps _TXData without growing, so the write lands directly in that
            // array; BinaryWriter is little-endian, so index 0x0102 becomes bytes 02 01.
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
            // The fields read below total 27 bytes: index 2, version 2, timestamp 4, error number
            // 2, two parameters of 2 each, string 12 and terminator 1.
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
            // A reply for a different index is rejected here, and any record from an earlier reply
            // stays in _LogRecord.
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
            // All 12 string bytes are always consumed so the terminator is read at the right
            // offset. Characters stop at the first 0x00, so bytes 41 42 00 43 give "AB" and the
            // later 43 is dropped.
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

        public ushort LogIndex
        { 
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
