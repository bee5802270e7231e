/*
 * Requests one page of a flex block and stores the returned page bytes. The block is chosen by the
 * id in the FlexBlockInfo given to SetFlexBlockInfo, and the page by TargetPageNumber.
 * CreateCommand must follow SetFlexBlockInfo. It records the page number it sent so that
 * ProcessResponsePayload can check the reply is for that page. The reply's success code is kept
 * for IsRequestCompleted, which reduces it to 1, 0 or -1.
 */
using System;
using System.IO;
using CALVAVO.Device;

namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// Read Flex Block Data
    /// </summary>
    public class CommandRFD : CommandBase
    {
        public static readonly byte COMMAND_ID = 0xBB;

        public static readonly ushort MAX_PAGE_SIZE = 64;
        /// <summary>
        /// Reply layout: 2-byte success code, 2-byte page number, 2-byte data length, then up to 64
        /// data bytes, so 64 + 6 = 70.
        /// </summary>
        public static readonly ushort EXPECTED_DATA_SIZE = (ushort)(MAX_PAGE_SIZE + 6);
        /// <summary>
        /// Holds the block id followed by the 16-bit page number.
        /// </summary>
        public static readonly ushort TX_DATA_SIZE = 3;
        public const int MIN_PROTOCOL_ID_SUPPORTED = 0x0C;

        private readonly byte[] _TXData = new byte[TX_DATA_SIZE];

        private ushort _successCode;
        private FlexBlockInfo _blockInfo;

        public ushort TargetPageNumber;

        /// <summary>
        /// A copy of TargetPageNumber taken when the request is built, so changing TargetPageNumber
        /// afterwards does not affect the reply check.
        /// </summary>
        private ushort _sentPageNum;
        private byte[] _dataBytes;

        public CommandRFD() : base(COMMAND_ID, EXPECTED_DATA_SIZE, SuccessCodeOption.EXCLUDED)
        { }

        public byte[] GetDataBytes()
        {
            return _dataBytes;
        }

        public FlexBlockInfo GetFlexBlockInfo()
        {
            return _blockInfo;
        }

        public void SetFlexBlockInfo(FlexBlockInfo info)
        {
            _blockInfo = info;
        }

        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {
            _successCode = rxByteReader.ReadUInt16();
            UInt16 returnPageNum = rxByteReader.ReadUInt16();
            UInt16 dataReturnSize = rxByteReader.ReadUInt16();

            // A length of 40 allocates and reads 40 bytes; a length of 65 or more throws before
            // the data is read.
            if (dataReturnSize > MAX_PAGE_SIZE)
            {
                throw new ArgumentException("CommandRFD: flex page data Size return larger than Max Page size.");
            }
            _dataBytes = new byte[dataReturnSize];
            
            // A short read, such as a reply that ends before the stated length, throws instead of
            // leaving a partly filled array.
            if (rxByteReader.Read(_dataBytes, 0, dataReturnSize) != dataReturnSize)
            {
                throw new ArgumentException("CommandRFD: Data Read from Command return failed.");
            }
 
            // Checked only after the data is read, so a mismatched page still consumes the bytes
            // and replaces _dataBytes before throwing.
            if (returnPageNum != _sentPageNum)
            {
                throw new ArgumentException("CommandRFD: Page number return not match");
            }

            return ResultCode.OK;
        }

        public override void CreateCommand(byte txAddress)
        {
            if (_blockInfo == null)
            {
                throw new ArgumentException("CommandRFD: Block Info not Set");
            }

            MemoryStream ms = new MemoryStream(_TXData, 0, TX_DATA_SIZE);
            BinaryWriter wr = new BinaryWriter(ms);
            wr.Write(_blockInfo.BlockId);
            // Recorded before writing so that the value sent and the value checked are the same.
            _sentPageNum = TargetPageNumber;
            wr.Write(TargetPageNumber);
            SetTXFrame(txAddress, _TXData, TX_DATA_SIZE);
        }

        public override string ErrorDetails()
        {
            return string.Empty;
        }

        //-------------------------Special Read function for request multi stage----------------
        public short IsRequestCompleted()
        {
            // Success code 0 gives 1 and 24 gives 0; every other code gives -1. Before any reply
            // the field is 0, so this returns 1.
            if (_successCode == 0)
            {
                return 1;
            }else if (_successCode == 24)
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
