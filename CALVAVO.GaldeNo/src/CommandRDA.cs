using System;
using System.IO;

namespace CALVAVO.GaldeNo
{
	/// <summary>
	/// An instance of this class retrieves a data copy of a particular device ("all pages") configuration whichever
	/// most recent configuration is established, i.e. "user" or "factory".
	/// </summary>
	public class CommandRDA : CommandBase
	{
		public static readonly byte COMMAND_ID                         = 176;
		/// <summary>
		/// 70 bytes: 2 bytes of framing, a 2-byte page number, a 2-byte size and a 64-byte data
		/// field.
		/// </summary>
		public static readonly ushort EXPECTED_DATA_SIZE               = 70;
		public static readonly ushort MAXIMUM_DATA_PAGE_SIZE          = 64;

		private ushort _TargetPageNumber                               = 0;		
		private ushort _PageDataSize                                   = 0;
		private readonly byte[] _TXData                               = new byte[2];
		/// <summary>
		/// This buffer is allocated once and reused for every page. Bytes past PageDataSize still
		/// hold data from an earlier page.
		/// </summary>
		private readonly byte[] _PageData                             = new byte[MAXIMUM_DATA_PAGE_SIZE];

		/// <summary>
		/// Constructor for CommandRDA class.
		/// </summary>
		public CommandRDA() : base(COMMAND_ID, EXPECTED_DATA_SIZE, CommandBase.SuccessCodeOption.INCLUDED) { }

		/// <summary>
		/// Returns a human readable definition of a cause of a specific error response returned by the remote device.
		/// </summary>
		/// <returns>Human readable definition of a cause of a specific error response returned by the remote
		/// device.</returns>
		public override string ErrorDetails()
		{
			return String.Empty;
		}

		/// <summary>
		/// Creates the transmit packet for the request and a reception filter for matching responses.
		/// </summary>
		/// <param name="txAddress">The destination device bus address for the request.</param>
		public override void CreateCommand(byte txAddress)
		{
			// The 2-byte buffer is overwritten in place on each call. The page number goes out
			// little-endian, so page 258 is sent as 0x02 0x01.
			MemoryStream txMemoryStream                             = new MemoryStream(_TXData, 0, 2);
			BinaryWriter TXWriter                                   = new BinaryWriter(txMemoryStream);
			TXWriter.Write(_TargetPageNumber);
			// TargetPageNumber must be set before this call, because its value is captured into
			// the frame here.
			SetTXFrame(txAddress, _TXData, 2);
		}

		/// <summary>
		/// Processes the data payload of a DEVICE_RESPONSE_OK frame created in response to this command.
		/// </summary>
		/// <param name="rxByteReader">The stream reader containing the OK response payload from the DEVICE_RESPONSE_OK
		/// frame. The reader's stream is expect to be configured to the start of the payload.<para />
		/// Stream contents:<para />
		/// <code>
		/// Range              | Data Item
		/// -------------------+------------------------
		/// A-B                | Requested Page Number
		/// -------------------+------------------------
		/// C-D                | Page Data Size
		/// -------------------+------------------------
		/// E-N                | 64 Data bytes
		/// </code>
		/// </param>
		/// <returns>
		/// Returns a result code indicating pass (ResultCode.OK) or a specific failure condition from the ResultCode
		/// enumeration.
		/// </returns>
		protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
		{
			// A reply for a different page is rejected before anything is copied, so PageData is
			// left unchanged.
			if (rxByteReader.ReadUInt16() != _TargetPageNumber)
				return ResultCode.COMMAND_RESPONSE_RDA_PAGE_NUMBER_MISMATCH;

			_PageDataSize                                         = rxByteReader.ReadUInt16();

			// A valid size lies between 1 and 64. Zero and anything over 64 are rejected before
			// the copy, so the fixed buffer can never overflow.
			if (_PageDataSize <= 0)
				return ResultCode.COMMAND_RESPONSE_DATA_UNDERSIZE;

			if (_PageDataSize > MAXIMUM_DATA_PAGE_SIZE)
				return ResultCode.COMMAND_RESPONSE_DATA_OVERSIZE;

			// Only PageDataSize bytes are copied. Consumers must bound their reads by
			// PageDataSize, not by PageData.Length.
			rxByteReader.Read(_PageData, 0, _PageDataSize);

			return ResultCode.OK;
		}

		/// <summary>
		/// Read-only accessor for the page data size in the preamble data.
		/// </summary>
		public ushort PageDataSize
		{
			get
			{
				return _PageDataSize;
			}
		}

		/// <summary>
		/// Read-only accessor for the data bytes of the fixed 64 byte page.
		/// </summary>
		public byte[] PageData
		{
			// This returns the internal buffer itself, so its contents change when the next page
			// is read.
			get
			{
				return _PageData;
			}
		}

		/// <summary>
		/// Read/Write property interface for a value specifying which memory configuration page is to be
		/// read in this command.
		/// </summary>
		public ushort TargetPageNumber
		{
			get
			{
				return _TargetPageNumber;
			}
			set
			{
				if (value != _TargetPageNumber)
				{
					_TargetPageNumber = value;
				}
			}
		}	
		
	} // CommandRDA class
} // GaldeNo namespace
