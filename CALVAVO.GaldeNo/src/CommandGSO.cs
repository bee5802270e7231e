/*
 * Reads four bytes of status-output states using a request with no payload. The reply's four bytes
 * are copied into one array allocated at construction, and StatusOutputStates returns that same
 * array, so a caller's reference sees the values from later replies.
 */
using System.IO;

namespace CALVAVO.GaldeNo
{
    public class CommandGSO : CommandBase
    {
        public static readonly byte COMMAND_ID = 0xFF;

        public static readonly ushort STATUS_OUTPUT_STATES_SIZE = 4;

        /// <summary>
        /// Evaluates to 6 because STATUS_OUTPUT_STATES_SIZE, declared above, is initialized first
        /// in textual order.
        /// </summary>
        public static readonly ushort EXPECTED_DATA_SIZE = System.Convert.ToUInt16(2 + STATUS_OUTPUT_STATES_SIZE);

        byte[] _StatusOutputStates = new byte[STATUS_OUTPUT_STATES_SIZE];   

        public CommandGSO()
            :base(COMMAND_ID, EXPECTED_DATA_SIZE, SuccessCodeOption.INCLUDED)
        { }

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
            rxByteReader.Read(_StatusOutputStates, 0, STATUS_OUTPUT_STATES_SIZE);

            return ResultCode.OK;
        }

        public byte[] StatusOutputStates { get { return _StatusOutputStates; } }

        public ushort StatusOutputStatesSize { get { return STATUS_OUTPUT_STATES_SIZE; } }
    }
}
