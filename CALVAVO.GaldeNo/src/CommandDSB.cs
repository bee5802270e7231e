/*
 * Requests one 32-byte bit array selected by BitArrayID, along with the time stamp the device
 * sends with it. CreateCommand sends the ID as two little-endian bytes. ProcessResponsePayload
 * rejects a reply whose echoed ID differs; otherwise it copies the array into the reused _BitArray
 * buffer and combines seconds and milliseconds into InstanceTime. BitArray returns that buffer
 * itself, so its contents change on the next accepted reply.
 */
using System.IO;

namespace CALVAVO.GaldeNo
{
    public class CommandDSB : CommandBase
    {
        public static readonly byte COMMAND_ID = 0x64;

        public static readonly ushort BIT_ARRAY_SIZE = 32;

        public static readonly ushort TX_DATA_SIZE = 2;

        /// <summary>
        /// Static initializers run in textual order, so BIT_ARRAY_SIZE is already 32 here and this
        /// evaluates to 44; declaring it below this line would give 12.
        /// </summary>
        public static readonly ushort EXPECTED_DATA_SIZE = System.Convert.ToUInt16(BIT_ARRAY_SIZE + 12);

        ulong _InstanceTime = 0;

        readonly byte[] _TXData = new byte[TX_DATA_SIZE];

        readonly byte[] _BitArray = new byte[BIT_ARRAY_SIZE]; 

        /// <summary>
        /// Static fields are initialized before any instance exists, so this starts at 0 even
        /// though the constant is declared further down.
        /// </summary>
        ushort _BitArrayID = BIT_ARRAY_ID_CONTROL;

        public static readonly ushort BIT_ARRAY_ID_CONTROL = 0;

        public static readonly ushort BIT_ARRAY_ID_LIVE = 1;

        public static readonly ushort BIT_ARRAY_ID_FAULT = 2;

        public static readonly ushort BIT_ARRAY_ID_ALT1 = 3;

        public static readonly ushort BIT_ARRAY_ID_ALT2 = 4;

        public static readonly ushort BIT_ARRAY_STATUS_OUTPUTS = 254; 

        public CommandDSB()
            :base(COMMAND_ID, EXPECTED_DATA_SIZE, SuccessCodeOption.INCLUDED)
        { }

        public override void CreateCommand(byte txAddress)
        {     
            BinaryWriter txByteWriter = new BinaryWriter(new MemoryStream(_TXData,0,TX_DATA_SIZE));        

            txByteWriter.Write(_BitArrayID);
            SetTXFrame(txAddress, _TXData, TX_DATA_SIZE);
        }

        public override string ErrorDetails()
        {
            return string.Empty;
        }

        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {
            if (rxByteReader.ReadUInt16() != _BitArrayID)
            {
                return ResultCode.COMMAND_RESPONSE_DSB_BIT_ARRAY_ID_MISMATCH;
            }

            rxByteReader.Read(_BitArray, 0, BIT_ARRAY_SIZE);

            uint seconds = rxByteReader.ReadUInt32(); 
            uint msec = rxByteReader.ReadUInt32();

            // Casting to ulong before multiplying keeps a large seconds value from overflowing
            // uint; 5 s and 250 ms give 5250.
            _InstanceTime = (ulong)seconds * 1000 + msec;

            return ResultCode.OK;
        }

        public ushort BitArrayID { 
              get { return _BitArrayID; }
              set { _BitArrayID = value;}
        }

        public byte[] BitArray { get { return _BitArray; } }

        public ushort BitArraySize { get { return BIT_ARRAY_SIZE; } }

        public ulong InstanceTime { get { return _InstanceTime; } }
    }
}
