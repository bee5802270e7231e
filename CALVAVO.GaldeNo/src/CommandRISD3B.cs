/*
 * Same decoding as CommandRISD3A under a different command id, feeding the slots exposed as
 * IsdChannelInfo5 to IsdChannelInfo8. The 128-byte payload is read offset by offset, four channel
 * values per offset, into a 4 × 8 grid. One IsdChannelInfo is then built per row. Before the first
 * reply the four slots hold default-constructed instances; every reply swaps in four new ones.
 */
using System.IO;
using CALVAVO.Device;

namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// Retrieve Device Info for Producer Channel(1)
    /// </summary>
    public class CommandRISD3B : CommandBase
    {
        private const int SIZE = 4;

        public static readonly byte COMMAND_ID = 0xD3;

        /// <summary>
        /// 4 channels × 8 values × 4 bytes = 128 read here, plus 2 = 130.
        /// </summary>
        public static readonly ushort EXPECTED_DATA_SIZE = 130;

        private IsdChannelInfo[] _infos = new IsdChannelInfo[] {
            new IsdChannelInfo(),
            new IsdChannelInfo(),
            new IsdChannelInfo(),
            new IsdChannelInfo()};

        public CommandRISD3B()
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
            // Indexed [channel, offset]. Value n (counting from 0) lands in row n % 4 and column n
            // / 4; for example, value 9 goes to [1, 2].
            uint[,] channel_values = new uint[SIZE, 8];

            // These loops must keep offset order 0 to 7, since each reads one offset across all
            // four channels.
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
                // Builds each object from its row in offset order.
                _infos[i] = new IsdChannelInfo(channel_values[i, 0], channel_values[i, 1], channel_values[i, 2], channel_values[i, 3], channel_values[i, 4], channel_values[i, 5], channel_values[i, 6], channel_values[i, 7]);
            }


            return ResultCode.OK;
        }

        /// <summary>
        /// Slot 0 holds the first value of each offset group.
        /// </summary>
        public IsdChannelInfo IsdChannelInfo5
        {
            get { return _infos[0]; }
        }

        public IsdChannelInfo IsdChannelInfo6
        {
            get { return _infos[1]; }
        }

        public IsdChannelInfo IsdChannelInfo7
        {
            get { return _infos[2]; }
        }

        public IsdChannelInfo IsdChannelInfo8
        {
            get { return _infos[3]; }
        }
    }
}
