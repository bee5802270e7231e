/*
 * Requests the description of one flex block and fills a FlexBlockInfo with its CRC, size, page
 * count, page size, block count and the two trailing byte values. The same FlexBlockInfo instance
 * is kept for the life of the command. SetFlexBlockNumToRead and ResetFlexBlockInfo change it in
 * place, CreateCommand sends its BlockId and BlockItemId, and each reply overwrites its other
 * fields. GetFlexBlockInfo hands out that shared instance, which fits CommandRFD.SetFlexBlockInfo.
 */
using System.IO;
using CALVAVO.Device;

namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// Read Flex Block Info
    /// </summary>
    public class CommandRFI : CommandBase
    {
        public static readonly byte COMMAND_ID = 0xBA;

        /// <summary>
        /// 2-byte success code + 4 CRC + 4 size + 2 page count + 2 page size + 2 block count + 1 +
        /// 1 = 18.
        /// </summary>
        public static readonly ushort EXPECTED_DATA_SIZE = 18;
        public static readonly ushort TX_DATA_SIZE = 2;
        public const int MIN_PROTOCOL_ID_SUPPORTED = 0x0C;

        private readonly byte[] _TXData = new byte[TX_DATA_SIZE];

        private ushort _successCode;
        private FlexBlockInfo _blockInfo = new FlexBlockInfo();

        public CommandRFI() : base(COMMAND_ID, EXPECTED_DATA_SIZE, SuccessCodeOption.EXCLUDED)
        { }

        public FlexBlockInfo GetFlexBlockInfo()
        {
            // Returns the live instance, so a later reply or reset also changes what an earlier
            // caller holds.
            return _blockInfo;
        }

        public void SetFlexBlockNumToRead(byte blockNum)
        {
            _blockInfo.BlockId = blockNum;
        }
        public void ResetFlexBlockInfo()
        {
            _blockInfo.Reset();
            return;
        }


        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {
            // Fields are read in reply order and written straight into the shared instance.
            // BlockId and BlockItemId are left as they were sent.
            _successCode = rxByteReader.ReadUInt16();
            _blockInfo.Crc = rxByteReader.ReadUInt32();
            _blockInfo.Size = rxByteReader.ReadUInt32();
            _blockInfo.PageCnt = rxByteReader.ReadUInt16();
            _blockInfo.PageSize = rxByteReader.ReadUInt16();
            _blockInfo.NumBlocks = rxByteReader.ReadUInt16();
            _blockInfo.Cid = rxByteReader.ReadByte();
            _blockInfo.MaxCid = rxByteReader.ReadByte();
            return ResultCode.OK;
        }

        public override void CreateCommand(byte txAddress)
        {
            // BlockId then BlockItemId are written into the 2-byte buffer.
            MemoryStream ms = new MemoryStream(_TXData, 0, TX_DATA_SIZE);
            BinaryWriter wr = new BinaryWriter(ms);
            wr.Write(_blockInfo.BlockId);
            wr.Write(_blockInfo.BlockItemId);
            SetTXFrame(txAddress, _TXData, TX_DATA_SIZE);
        }

        public override string ErrorDetails()
        {
            return string.Empty;
        }

        //-------------------------Special Read function for request multi stage----------------
        public short IsRequestCompleted()
        {
            // Same mapping as CommandRFD: code 0 gives 1, 24 gives 0, and anything else gives -1.
            if (_successCode == 0)
            {
                return 1;
            }
            else if (_successCode == 24)
            {
                return 0;
            }
            else
            {
                return -1;
            }


        }

        
    }
}
