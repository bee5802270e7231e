/*
 * Sends an empty request and decodes the 128-byte payload into four IsdChannelInfo objects of
 * eight 32-bit values each. The reply is grouped by offset: all four channels' offset 0 first,
 * then all four offset 1 values, and so on. The values are therefore gathered into a 4 × 8 grid
 * before any object is built. The four getters return the slots in order. They hold default
 * instances until the first reply, and each reply replaces all four.
 */
using System.IO;
using CALVAVO.Device;

namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// Retrieve Device Info for ConsumerChannel(0)
    /// </summary>
    public class CommandRISD3A : CommandBase
    {
        private const int SIZE = 4;

        public static readonly byte COMMAND_ID = 0xD2;

        /// <summary>
        /// 2 + 4 channels × 8 values × 4 bytes = 130.
        /// </summary>
        public static readonly ushort EXPECTED_DATA_SIZE = 130;

        private IsdChannelInfo[] _infos = new IsdChannelInfo[] {
            new IsdChannelInfo(),
            new IsdChannelInfo(),
            new IsdChannelInfo(),
            new IsdChannelInfo()};

        public CommandRISD3A()
            : base(COMMAND_ID, EXPECTED_DATA_SIZE)
        {
        }

        public override void CreateCommand(byte txAddress)
        {
            SetTXFrame(txAddress, null, 0);
        }

        public override string ErrorDetails()
        {
            return string.Empty;
        }

        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {
            // The row is the channel and the column is the offset. The fifth value read lands in
            // [0, 1] and the eighth in [3, 1].
            uint[,] channel_values = new uint[SIZE, 8];

            // Each of these eight loops reads one offset for all four channels. Their order
            // matches the reply and must not change.
            for (int i = 0; i < SIZE; ++i)
            {
                channel_values[i, 0] = rxByteReader.ReadUInt32();
            }
            for (int i = 0; i < SIZE; ++i)
            {
                channel_values[i, 1] = rxByteReader.ReadUInt32();
            }
            for (int i = 0; i < SIZE; ++i)
            {
                channel_values[i, 2] = rxByteReader.ReadUInt32();
            }
            for (int i = 0; i < SIZE; ++i)
            {
                channel_values[i, 3] = rxByteReader.ReadUInt32();
            }
            for (int i = 0; i < SIZE; ++i)
            {
                channel_values[i, 4] = rxByteReader.ReadUInt32();
            }
            for (int i = 0; i < SIZE; ++i)
            {
                channel_values[i, 5] = rxByteReader.ReadUInt32();
            }
            for (int i = 0; i < SIZE; ++i)
            {
                channel_values[i, 6] = rxByteReader.ReadUInt32();
            }
            for (int i = 0; i < SIZE; ++i)
            {
                channel_values[i, 7] = rxByteReader.ReadUInt32();
            }

            for (int i = 0; i < SIZE; ++i)
            {
                // Each row's eight values go to the constructor in offset order, 0 to 7.
                _infos[i] = new IsdChannelInfo(channel_values[i, 0], channel_values[i, 1], channel_values[i, 2], channel_values[i, 3], channel_values[i, 4], channel_values[i, 5], channel_values[i, 6], channel_values[i, 7]);
            }

            return ResultCode.OK;
        }

        /// <summary>
        /// First slot, filled from the first value of each offset group.
        /// </summary>
        public IsdChannelInfo IsdChannelInfo1
        {
            get { return _infos[0]; }
        }

        public IsdChannelInfo IsdChannelInfo2
        {
            get { return _infos[1]; }
        }

        public IsdChannelInfo IsdChannelInfo3
        {
            get { return _infos[2]; }
        }

        public IsdChannelInfo IsdChannelInfo4
        {
            get { return _infos[3]; }
        }
    }
}
