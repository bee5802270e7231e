/*
 * Sends a 32-bit duration taken from MSecToFlash as the request payload and decodes nothing from
 * the reply.
 */
using System.IO;

namespace CALVAVO.GaldeNo
{
    public class CommandIDNT : CommandBase
    {
        public static readonly byte COMMAND_ID = 0xC2;

        public static readonly ushort EXPECTED_DATA_SIZE = 2;

        public static readonly ushort TX_DATA_SIZE = 4; // 32 bit integer

        private uint _msecToFlash;

        public uint MSecToFlash
        {
            get { return _msecToFlash; }
            set { _msecToFlash = value; }
        }

        readonly byte[] _TXData = new byte[TX_DATA_SIZE];

        public CommandIDNT()
            : base(COMMAND_ID, EXPECTED_DATA_SIZE, SuccessCodeOption.INCLUDED)
        { }

        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {        
            return ResultCode.OK;
        }

        public override void CreateCommand(byte txAddress)
        {
            BinaryWriter txByteWriter = new BinaryWriter(new MemoryStream(_TXData, 0, TX_DATA_SIZE));

            // BinaryWriter writes little-endian, so a value of 1500 (0x05DC) is sent as DC 05 00
            // 00.
            txByteWriter.Write(_msecToFlash);
            SetTXFrame(txAddress, _TXData, TX_DATA_SIZE);
        }

        public override string ErrorDetails()
        {
            return string.Empty;
        }
    }
}
