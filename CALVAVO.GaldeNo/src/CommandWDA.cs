/*
 * Writes one page to the device, and SetPageData must be called before CreateCommand. SetPageData
 * records the page number and length and lays out a 68-byte frame: page number, length, then the
 * data bytes, with both 16-bit fields little-endian. CreateCommand always sends all 68 bytes, and
 * ProcessResponsePayload only checks that the reply echoes the page number.
 */
using System;
using System.IO;

namespace CALVAVO.GaldeNo
{
	public class CommandWDA:CommandBase
	{
		public static readonly byte COMMAND_ID = 0xA0;

		public static readonly ushort EXPECTED_DATA_SIZE = 4;

		public static readonly ushort MAXIMUM_DATA_PAGE_SIZE = 64;
		private ushort _TargetPageNumber;
		private ushort _TargetPageDataSize;
		private readonly byte[] _TXData= new byte[4 + MAXIMUM_DATA_PAGE_SIZE];

		public CommandWDA():base(COMMAND_ID,
									EXPECTED_DATA_SIZE,
									CommandBase.SuccessCodeOption.INCLUDED)
		{ 
			
		}

		public void SetPageData(ushort targetPageNumber, byte[] targetPageData, uint targetPageDataOffset, ushort targetPageDataSize)
		{
			BinaryWriter TXFrame = new BinaryWriter(new MemoryStream(this._TXData,0,4+MAXIMUM_DATA_PAGE_SIZE));
			if (targetPageData == null)
				throw new ArgumentNullException("pageData");

			// Length must be 1 to 64. Rejecting zero here is what lets CreateCommand treat a zero
			// length as meaning no page has been assigned.
			if (targetPageDataSize <= 0 || targetPageDataSize > MAXIMUM_DATA_PAGE_SIZE)
				throw new ArgumentOutOfRangeException("pageDataSize");

			this._TargetPageNumber = targetPageNumber;
			this._TargetPageDataSize = targetPageDataSize;

			TXFrame.Write(this._TargetPageNumber);
			TXFrame.Write(this._TargetPageDataSize);

			// For example, page 5 with offset 128 and length 10 writes 05 00 0A 00 and then source
			// bytes 128 to 137. Frame bytes past the data keep whatever an earlier call left
			// there.
			TXFrame.Write(targetPageData, Convert.ToInt32(targetPageDataOffset), Convert.ToInt32(targetPageDataSize));//write value from this one.
		}
		   
		#region Command management

		public override void CreateCommand(byte txAddress)
		{
			if (this._TargetPageDataSize <= 0)
				throw new Exception("Page not assigned before creating command");
			//RTX payloadBody : 4+64
			SetTXFrame(txAddress, _TXData, Convert.ToUInt16(4+MAXIMUM_DATA_PAGE_SIZE));
		}

		public override string ErrorDetails()
		{
			return string.Empty;
		}

		protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
		{
			if (rxByteReader.ReadUInt16() != _TargetPageNumber)
			{
				return ResultCode.COMMAND_RESPONSE_WDA_PAGE_NUMBER_MISMATCH;
			}
			return ResultCode.OK;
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
