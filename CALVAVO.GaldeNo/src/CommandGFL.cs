/*
 * Requests a count of log records with command 0x69, using a request with no payload. The reply's
 * single 16-bit value is stored in TotalLogRecords, which is explicitly initialized to 0 and keeps
 * that value until a reply is processed.
 */
using System.IO;

namespace CALVAVO.GaldeNo
{
    public class CommandGFL : CommandBase
    {
        public static readonly byte COMMAND_ID = 0x69;

        public static readonly ushort EXPECTED_DATA_SIZE = 4;   

        ushort _TotalLogRecords = 0;

        public CommandGFL()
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
            _TotalLogRecords = rxByteReader.ReadUInt16();

            return ResultCode.OK;
        }

        public ushort TotalLogRecords { get { return _TotalLogRecords; } }
    }
}
