/*
 * Reads per-terminal state bytes for one module chosen by ModuleIndex. CreateCommand sends the
 * index as two little-endian bytes. The reply echoes the index, then gives a terminal count and a
 * fixed 32-byte block of states. Replies for another module, or with more than 32 terminals, are
 * rejected with distinct result codes.
 */
using System.IO;

namespace CALVAVO.GaldeNo
{
    public class CommandDTX : CommandBase
    {
        public static readonly byte COMMAND_ID = 0x65;

        public static readonly int MAXIMUM_TERMINALS_PER_MODULE = 32;

        public static readonly ushort TX_DATA_SIZE = 2;

        public static readonly ushort EXPECTED_DATA_SIZE = 37;

        ushort _ModuleIndex;

        readonly byte[] _TXData = new byte[TX_DATA_SIZE]; 

        readonly byte[] _TerminalStatesArray = new byte[MAXIMUM_TERMINALS_PER_MODULE];

        byte _TotalTerminals;

        public CommandDTX()
            :base(COMMAND_ID, EXPECTED_DATA_SIZE, SuccessCodeOption.INCLUDED)
        {}

        public override void CreateCommand(byte txAddress)
        {     
            BinaryWriter txByteWriter = new BinaryWriter(new MemoryStream(_TXData,0,TX_DATA_SIZE));        

            txByteWriter.Write(_ModuleIndex);
            SetTXFrame(txAddress, _TXData, TX_DATA_SIZE);
        }

        public override string ErrorDetails()
        {
            return string.Empty;
        }

        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {
            if (rxByteReader.ReadUInt16() != _ModuleIndex)
            {
                return ResultCode.COMMAND_RESPONSE_DTX_MODULE_INDEX_MISMATCH;
            }

            // Stored before the range check, so TotalTerminals shows the out-of-range count even
            // when the reply is rejected.
            _TotalTerminals = rxByteReader.ReadByte();

            if(_TotalTerminals > MAXIMUM_TERMINALS_PER_MODULE)
            {
                return ResultCode.COMMAND_RESPONSE_DTX_TOTAL_TERMINALS_OVERFLOW;
            }

            // All 32 bytes are copied whatever the count. With 8 terminals, entries 8 to 31 still
            // hold whatever bytes the device sent in those positions.
            rxByteReader.Read(_TerminalStatesArray, 0, MAXIMUM_TERMINALS_PER_MODULE);

            return ResultCode.OK;
        }

        public ushort ModuleIndex { 
              get { return _ModuleIndex; }
              set{_ModuleIndex = value;}
        }

        public byte[] TerminalStatesArray { get { return _TerminalStatesArray; } }

        public byte TotalTerminals { get { return _TotalTerminals; } }       
    }
}
