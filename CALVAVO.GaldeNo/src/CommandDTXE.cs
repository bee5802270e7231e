/*
 * Reads twelve terminal-state bit arrays for a module, together with a time stamp. The request has
 * no payload. The reply carries seconds and milliseconds, which are folded into InstanceTime,
 * followed by twelve 4-byte arrays read in order into buffers allocated once in the constructor.
 */
using System.IO;

namespace CALVAVO.GaldeNo
{
    public class CommandDTXE : CommandBase
    {
        public static readonly byte COMMAND_ID = 0x81;

        public static readonly int TOTAL_BIT_ARRAYS = 12;

        public static readonly int TERMINAL_BYTES_PER_MODULE = 4;

        /// <summary>
        /// One bit per terminal: 4 bytes times 8 gives 32 terminals.
        /// </summary>
        public static readonly int MAXIMUM_TERMINALS_PER_MODULE = TERMINAL_BYTES_PER_MODULE * 8;

        public static readonly ushort EXPECTED_DATA_SIZE = 58;

        ulong _InstanceTime = 0;

        readonly byte[][] _TerminalStatesBitArrays = new byte[TOTAL_BIT_ARRAYS][];
       
        public CommandDTXE()
            :base(COMMAND_ID, EXPECTED_DATA_SIZE, SuccessCodeOption.INCLUDED)
        {
            // Allocates each inner array up front so ProcessResponsePayload can read straight into
            // it; otherwise the jagged outer array would hold only nulls.
            for (int i = 0; i < TOTAL_BIT_ARRAYS; ++i)
            {
                _TerminalStatesBitArrays[i] = new byte[TERMINAL_BYTES_PER_MODULE];
            }
        }

        public override void CreateCommand(byte txAddress)
        {     
            SetTXFrame(txAddress);
        }

        public override string ErrorDetails()
        {
            return string.Empty;
        }

        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {
            uint seconds = rxByteReader.ReadUInt32(); 
            uint msec = rxByteReader.ReadUInt32();

            _InstanceTime = (ulong)seconds * 1000 + msec;

            // Reads 12 × 4 = 48 bytes after the 8-byte time stamp, 56 bytes in all.
            for (int i = 0; i < TOTAL_BIT_ARRAYS; ++i)
            {
                rxByteReader.Read(_TerminalStatesBitArrays[i], 0, TERMINAL_BYTES_PER_MODULE);
            }

            return ResultCode.OK;
        }

        public ulong InstanceTime { get { return _InstanceTime; } }

        public byte[][] TerminalStatesBitArrays { get { return _TerminalStatesBitArrays; } }
    }
}
