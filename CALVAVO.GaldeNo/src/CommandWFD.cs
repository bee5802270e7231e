using System;
using System.IO;

namespace CALVAVO.GaldeNo
{
	/// <summary>
	/// Writes one block data page; the success code is read by this class, not the base, because a
	/// write can end with a completion code rather than success.
	/// </summary>
	public class CommandWFD : CommandBase
	{
		public static readonly byte COMMAND_ID = 0xBD;

		public static readonly ushort EXPECTED_DATA_SIZE = 4;

		public static readonly ushort TX_DATA_SIZE = 68;

		public static readonly ushort MAXIMUM_DATA_PAGE_SIZE = 64;
		/// <summary>
		/// Protocols below 12 give the success code another meaning.
		/// </summary>
		public const int MIN_PROTOCOL_ID_SUPPORTED = 12;
		private ushort _SuccessCode;
		private ushort _TargetPageNumber;
		private ushort _TargetPageDataSize;
		private readonly byte[] _TXData = new byte[TX_DATA_SIZE];

		public CommandWFD()
			: base(COMMAND_ID,
					EXPECTED_DATA_SIZE,
					 CommandBase.SuccessCodeOption.EXCLUDED)
		{
		}
		#region Command management
		/// <summary>
		/// Same layout as the other page writes: page number, size, up to 64 data bytes.
		/// </summary>
		public void SetPageData(ushort targetPageNumber, byte[] targetPageData, uint targetPageDataOffset, ushort targetPageDataSize)
		{
			BinaryWriter TXFrame = new BinaryWriter(new MemoryStream(this._TXData, 0, 4 + MAXIMUM_DATA_PAGE_SIZE));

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


		
		protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
		{
			// When the success code is not SUCCESS, the page number is never read and the code is
			// translated.
			_SuccessCode = rxByteReader.ReadUInt16();
			if (_SuccessCode != (ushort)SuccessCodeType.SUCCESS)
				return TranslateSuccessCodeToResultCode(_SuccessCode);

			if (rxByteReader.ReadUInt16() != _TargetPageNumber)
				return ResultCode.COMMAND_RESPONSE_WFD_PAGE_NUMBER_MISMATCH;

			return ResultCode.OK;
		}

		public static ResultCode TranslateSuccessCodeToResultCode(ushort successCode)
		{
			switch (successCode)
			{
				case (ushort)SuccessCodeType.SUCCESS:
				// CONFIG_WRITE_COMPLETED also maps to OK, marking the last page rather than a
				// failure.
				case (ushort)SuccessCodeType.CONFIG_WRITE_COMPLETED:
					{
						return ResultCode.OK;
					}

				case (ushort)SuccessCodeType.WFI_PASSWORD_FAILURE:
					{
						return ResultCode.COMMAND_RESPONSE_WFD_INCORRECT_PASSWORD;
					}

				case (ushort)SuccessCodeType.WFI_BLOCK_ID_OUT_OF_RANGE:
					{
						return ResultCode.COMMAND_RESPONSE_WFD_BLOCK_ID_OUT_OF_BOUND;
					}

				case (ushort)SuccessCodeType.WFI_INVALID_SIZE:
					{
						return ResultCode.COMMAND_RESPONSE_WFD_BAD_CONFIG_SIZE;
					}

				case (ushort)SuccessCodeType.WFI_CRC_INVALID:
					{
						return ResultCode.COMMAND_RESPONSE_WFD_BAD_CONFIG_CRC;
					}

				// Every unlisted code becomes an unknown error.
				default:
					{
						return ResultCode.COMMAND_RESPONSE_UNKNOWN_ERROR;
					}
			}
		}
			/*
			Early PC based tools (i5 and before) required the WFD.eSuccessCode to be a value of 24 in order to determine
			that the reply was valid and should read out the remaining bytes in the 68-byte response.

			i6 PC based tool requires the WFD.eSuccessCode to be a value of 0 to determine that the reply was valid. The
			value of 24 allows i6 PC tools to read out the remaining bytes in the 4-byte response. Since the WFD.eSuccessCode
			has different meanings based on which protocol is chosen, software will translate 24 to SC_SUCCESS
			in GetSuccessCodeFromType for protocol <= 11 and will not for protocols >= 12. This functions helps
			the BR code determine if the write was a success or complete while respecting backwards compatibility with
			legacy applications.
			*/
		public Int16 IsWriteCompleted()
		{
			// 1 means the page was accepted and more may follow, 0 means the whole write finished,
			// -1 means any other code.
			if (_SuccessCode == (ushort)SuccessCodeType.SUCCESS)
				return 1;
			if(_SuccessCode == (ushort)SuccessCodeType.CONFIG_WRITE_COMPLETED)
				return 0;
			return -1;
		}

		public override void CreateCommand(byte txAddress)
		{
			// Requires a prior successful SetPageData.
			if (_TargetPageDataSize <= 0)
				throw new Exception("Page not assigned before creating command");

			SetTXFrame(txAddress, _TXData, Convert.ToUInt16(4 + MAXIMUM_DATA_PAGE_SIZE));
		}

		public override string ErrorDetails()
		{
			return string.Empty;
		}
		#endregion
		#region Properties 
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
