/*
 * Sends an empty request and splits the 64-byte payload into two IsdChannelInfo objects of eight
 * 32-bit values each. The values arrive interleaved, channel 1 then channel 2 for each offset. The
 * reads must stay in this order for each value to reach the right object. Until a reply arrives,
 * both properties return default-constructed IsdChannelInfo instances; each reply replaces both
 * with new ones.
 */
using System.IO;
using CALVAVO.Device;

namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// Retrieve Device Info
    /// </summary>
    public class CommandRISD : CommandBase
    {
        public static readonly byte COMMAND_ID = 0xD0;

        /// <summary>
        /// 2 bytes beyond the sixteen 4-byte values read by ProcessResponsePayload: 16 × 4 + 2 =
        /// 66.
        /// </summary>
        public static readonly ushort EXPECTED_DATA_SIZE = 66;


        private IsdChannelInfo _IsdChannelInfoChannel1 = new IsdChannelInfo();
        private IsdChannelInfo _IsdChannelInfoChannel2 = new IsdChannelInfo();

        public CommandRISD()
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
            // BinaryReader reads each value little-endian. The first value read is channel 1's
            // offset 0 and the second is channel 2's offset 0.
            uint Channel1_offset_0 = rxByteReader.ReadUInt32();
            uint Channel2_offset_0 = rxByteReader.ReadUInt32();
            uint Channel1_offset_1 = rxByteReader.ReadUInt32();
            uint Channel2_offset_1 = rxByteReader.ReadUInt32();
            uint Channel1_offset_2 = rxByteReader.ReadUInt32();
            uint Channel2_offset_2 = rxByteReader.ReadUInt32();
            uint Channel1_offset_3 = rxByteReader.ReadUInt32();
            uint Channel2_offset_3 = rxByteReader.ReadUInt32();
            uint Channel1_offset_4 = rxByteReader.ReadUInt32();
            uint Channel2_offset_4 = rxByteReader.ReadUInt32();
            uint Channel1_offset_5 = rxByteReader.ReadUInt32();
            uint Channel2_offset_5 = rxByteReader.ReadUInt32();
            uint Channel1_offset_6 = rxByteReader.ReadUInt32();
            uint Channel2_offset_6 = rxByteReader.ReadUInt32();
            uint Channel1_offset_7 = rxByteReader.ReadUInt32();
            uint Channel2_offset_7 = rxByteReader.ReadUInt32();

            // Offsets 0 to 7 are passed to the eight-argument constructor in ascending order.
            _IsdChannelInfoChannel1 = new IsdChannelInfo(Channel1_offset_0, Channel1_offset_1, Channel1_offset_2, Channel1_offset_3, Channel1_offset_4, Channel1_offset_5, Channel1_offset_6, Channel1_offset_7);
            _IsdChannelInfoChannel2 = new IsdChannelInfo(Channel2_offset_0, Channel2_offset_1, Channel2_offset_2, Channel2_offset_3, Channel2_offset_4, Channel2_offset_5, Channel2_offset_6, Channel2_offset_7);

            return ResultCode.OK;
        }
        public IsdChannelInfo IsdChannelInfoChannel1
        {
            get { return _IsdChannelInfoChannel1; }
        }

        public IsdChannelInfo IsdChannelInfoChannel2
        {
            get { return _IsdChannelInfoChannel2; }
        }
    }
}
