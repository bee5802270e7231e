/*
 * Asks for the channel list of one channel and decodes the reply into an index byte plus up to 32
 * nonzero type bytes. Channel must be set before CreateCommand, which sends it as a 4-byte value.
 * The Types array is reused across replies and is not cleared, so only its first Count entries
 * belong to the latest reply.
 */
using System.IO;

namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// Retrieve Isd Channel List
    /// </summary>
    public class CommandRISC : CommandBase
    {
        public static readonly byte COMMAND_ID = 0xD5;

        public static readonly ushort TX_DATA_SIZE = 4;
        /// <summary>
        /// Of these bytes, the payload reader uses at most 33: one index byte and up to 32 list
        /// bytes.
        /// </summary>
        public static readonly ushort EXPECTED_DATA_SIZE = 35;

        private readonly byte[] _TXData = new byte[TX_DATA_SIZE];

        private uint _Channel;
        private int _Index;
        private int _Count;
        private int[] _Types = new int[32];

        public CommandRISC()
            : base(COMMAND_ID, EXPECTED_DATA_SIZE)
        {
        }

        public override void CreateCommand(byte txAddress)
        {
            MemoryStream ms = new MemoryStream(_TXData, 0, TX_DATA_SIZE);
            BinaryWriter wr = new BinaryWriter(ms);
            wr.Write(_Channel);

            SetTXFrame(txAddress, _TXData, TX_DATA_SIZE);
        }

        public override string ErrorDetails()
        {
            return string.Empty;
        }

        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {
            _Index = rxByteReader.ReadByte();

            int count = 0;
            // Stops at the first zero byte or after 32 entries. For bytes 5, 7, 0 the result is
            // Count 2 with Types[0] = 5 and Types[1] = 7, and the bytes after the zero are not
            // read.
            for (; count < 32; ++count)
            {
                int item = rxByteReader.ReadByte();
                if (item == 0)
                {
                    // If item equals 0, then it is end of list.
                    break;
                }

                _Types[count] = item;
            }

            _Count = count;

            return ResultCode.OK;
        }

        public uint Channel
        {
            set { _Channel = value; }
        }

        public int ChannelIndex
        {
            get { return _Index; }
        }

        public int Count
        {
            get { return _Count; }
        }

        public int[] Types
        {
            // Returns the internal array itself, so later replies overwrite what callers hold.
            get { return _Types; }
        }
    }
}
