/*
 * Builds a 12-byte command that gives a node a start address, an end address and an expected CRC
 * for external-flash writes. The values come from either the three-argument constructor or
 * SetCommandParameters, and CreateCommand writes them into a reused buffer for SetTXFrame.
 * ProcessResponsePayload returns OK without reading.
 */
using System.IO;

namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// A bus transaction enabling the setting of bounds on which ext flash data can be written to
    /// </summary>
    public class CommandWriteExtFlashBounds : CommandBase
    {
        public static readonly byte COMMAND_ID = 0xA5;
        public static readonly ushort EXPECTED_DATA_SIZE = 2;
        public static readonly ushort TX_DATA_SIZE = 12;

        /// <summary>
        /// All three stay 0 after the parameterless constructor until SetCommandParameters is
        /// called.
        /// </summary>
        private uint _StartAddr;
        private uint _EndAddr;
        private uint _ExpectedCRC;

        readonly byte[] _TXData = new byte[TX_DATA_SIZE];

        public void SetCommandParameters(uint Start, uint End, uint crc)
        {
            _StartAddr = Start;
            _EndAddr = End;
            _ExpectedCRC = crc;
        }

        public CommandWriteExtFlashBounds(uint Start, uint End, uint crc) : base(COMMAND_ID, EXPECTED_DATA_SIZE)
        {
            _StartAddr = Start;
            _EndAddr = End;
            _ExpectedCRC = crc;
        }

        public CommandWriteExtFlashBounds() : base(COMMAND_ID, EXPECTED_DATA_SIZE) { }

        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader) =>
            ResultCode.OK;

        public override void CreateCommand(byte txAddress)
        {
            var stream = new MemoryStream(_TXData, 0, TX_DATA_SIZE);
            var txDataWriter = new BinaryWriter(stream);
            // Three uints are written little-endian at offsets 0 to 3, 4 to 7 and 8 to 11; a start
            // of 0x1000 goes out as 00 10 00 00.
            txDataWriter.Write(_StartAddr);
            txDataWriter.Write(_EndAddr);
            txDataWriter.Write(_ExpectedCRC);
            SetTXFrame(txAddress, _TXData, TX_DATA_SIZE);
        }

        public override string ErrorDetails() =>
            string.Empty;
    }
}
