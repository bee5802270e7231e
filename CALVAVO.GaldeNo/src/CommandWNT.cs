/*
 * Writes one page in a 68-byte frame: page number, length, then up to 64 data bytes, with
 * SetPageData required before CreateCommand. The reply carries a success code and the echoed page
 * number. The code is stored for IsWriteCompleted rather than turned into a result, so a
 * mismatched page number is the only failure ProcessResponsePayload reports.
 */
using System;
using System.IO;

namespace CALVAVO.GaldeNo
{
	public class CommandWNT : CommandBase
	{
		public static readonly byte COMMAND_ID = 0xA1;

		public static readonly ushort EXPECTED_DATA_SIZE = 4;

		public static readonly ushort MAXIMUM_DATA_PAGE_SIZE = 64;

		private ushort _TargetPageNumber;
		private ushort _TargetPageDataSize;
		private ushort _SuccessCode;
		private readonly byte[] _TXData= new byte[4+MAXIMUM_DATA_PAGE_SIZE];

		public CommandWNT()
			: base(COMMAND_ID,
					EXPECTED_DATA_SIZE,
					CommandBase.SuccessCodeOption.EXCLUDED)
		{ 
			
		}

		public void SetPageData(ushort targetPageNumber, byte[] targetPageData, uint targetPageDataOffset, ushort targetPageDataSize)
		{
			BinaryWriter TXFrame = new BinaryWriter(new MemoryStream(this._TXData,0,4 + MAXIMUM_DATA_PAGE_SIZE));

			if (targetPageData == null)
				throw new ArgumentNullException("pageData");

			if (targetPageDataSize <= 0 || targetPageDataSize > MAXIMUM_DATA_PAGE_SIZE)
				throw new ArgumentOutOfRangeException("pageDataSize");

			this._TargetPageNumber = targetPageNumber;
			this._TargetPageDataSize = targetPageDataSize;
			TXFrame.Write(this._TargetPageNumber);
			TXFrame.Write(this._TargetPageDataSize);
			TXFrame.Write(targetPageData, Convert.ToInt32(targetPageDataOffset), Convert.ToInt32(targetPageDataSize));
		}


		#region Command management

		public override void CreateCommand(byte txAddress)
		{
			if (this._TargetPageDataSize <= 0)
				throw new Exception("Page not assigned before creating command");
			
			// Sends the whole 68-byte buffer even for short pages, and only the length field marks
			// where the page data ends.
			SetTXFrame(txAddress, _TXData, Convert.ToUInt16(4+MAXIMUM_DATA_PAGE_SIZE));
		}

		public override string ErrorDetails()
		{
			return string.Empty;
		}

		protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
		{
			_SuccessCode = rxByteReader.ReadUInt16();
			if (rxByteReader.ReadUInt16() != _TargetPageNumber)
				return ResultCode.COMMAND_RESPONSE_WNT_PAGE_NUMBER_MISMATCH;
			return ResultCode.OK;
		}

		/// <summary>
		/// Returns 1 when the stored code is SUCCESS, 0 when it is CONFIG_WRITE_COMPLETED and -1
		/// for any other code. It reflects only the most recent reply.
		/// </summary>
		public short IsWriteCompleted()
		{
			if (_SuccessCode == (ushort)SuccessCodeType.SUCCESS)
				return 1;
			if(_SuccessCode == (ushort)SuccessCodeType.CONFIG_WRITE_COMPLETED)
				return 0;
			return -1;
		}

		public ushort TargetPageNumber
		{
			get
			{
				return this._TargetPageNumber;
			}
		}
				
		public ushort TargetPageDataSize
		{
			get
			{
				return this._TargetPageDataSize;
			}
		}
		#endregion
	}
}
