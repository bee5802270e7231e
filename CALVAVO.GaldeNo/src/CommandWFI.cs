/*
 * Sends a 12-byte request built from a FlexBlockInfo, writing its BlockId, BlockItemId, Crc, Size
 * and PageCnt in that order. It reads back a 16-bit success code and the number of blocks the
 * controller supports.
 */
using System;
using System.IO;

namespace CALVAVO.GaldeNo
{
	public class CommandWFI : CommandBase
	{
		public static readonly byte COMMAND_ID = 0xBC;

		public static readonly ushort EXPECTED_DATA_SIZE = 4;

		public static readonly ushort TX_DATA_SIZE = 12;

		public const int MIN_PROTOCOL_ID_SUPPORTED = 12;
		private ushort _successCode;
		public ushort NumBlocksControllerSupport;

		private readonly byte[] _TXData = new byte[TX_DATA_SIZE];

		private CALVAVO.Device.FlexBlockInfo _blockInfo = new CALVAVO.Device.FlexBlockInfo();

		/// <summary>
		/// Uses SuccessCodeOption.EXCLUDED, and ProcessResponsePayload reads the success code
		/// itself as the first reply field.
		/// </summary>
		public CommandWFI()
			: base(COMMAND_ID,
					EXPECTED_DATA_SIZE,
					CommandBase.SuccessCodeOption.EXCLUDED)
		{
		}

        public CALVAVO.Device.FlexBlockInfo GetFlexBlockInfo()
        {
            return _blockInfo;
        }

		public void SetFlexBlockInfo(CALVAVO.Device.FlexBlockInfo info)
		{
			this._blockInfo = info;
		}

		#region Command management

		/// <summary>
		/// Returns OK whatever success code arrives, so callers must check GetSuccessCode to learn
		/// whether the device accepted the block.
		/// </summary>
		protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
		{
			_successCode = rxByteReader.ReadUInt16();

			NumBlocksControllerSupport = rxByteReader.ReadUInt16();
			return ResultCode.OK;
		}

		public override void CreateCommand(byte txAddress)
		{
			BinaryWriter TXFrame = new BinaryWriter(new MemoryStream(this._TXData, 0, TX_DATA_SIZE));
			TXFrame.Write(_blockInfo.BlockId);
			TXFrame.Write(_blockInfo.BlockItemId);
			TXFrame.Write(_blockInfo.Crc);
			TXFrame.Write(_blockInfo.Size);
			TXFrame.Write(_blockInfo.PageCnt);

			SetTXFrame(txAddress, this._TXData, TX_DATA_SIZE);
		}
		#endregion


		public ushort GetSuccessCode()
		{
			return _successCode;
		}

		public override String ErrorDetails()
		{
			return string.Empty;
		}
	}
}
