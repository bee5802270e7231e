/*
 * Requests one page by number and copies the returned bytes into a reusable 64-byte buffer. The
 * caller sets TargetPageNumber first, and CreateCommand sends it as a two-byte little-endian
 * payload. ProcessResponsePayload checks that the reply echoes the same number, reads a 16-bit
 * length, rejects 0 or anything above 64, and copies that many bytes. Only the first PageDataSize
 * bytes of PageData belong to the latest reply.
 */
using System.IO;

namespace CALVAVO.GaldeNo
{
	public class CommandRNT : CommandBase
	{
		public static readonly byte COMMAND_ID = 0xB1;

		public static readonly ushort EXPECTED_DATA_SIZE = 70;

		public static readonly ushort MAXIMUM_DATA_PAGE_SIZE = 64;
		
		private ushort _TargetPageNumber;
		private ushort _PageDataSize;
		private readonly byte[] _TXData=new byte[2];
		private readonly byte[] _PageData = new byte[MAXIMUM_DATA_PAGE_SIZE];
		public CommandRNT() : base(COMMAND_ID,
									EXPECTED_DATA_SIZE,
									CommandBase.SuccessCodeOption.INCLUDED)
		{
		}

		#region Command management

		public override void CreateCommand(byte txAddress)
		{
			BinaryWriter TXFrame = new BinaryWriter(new MemoryStream(this._TXData, 0, 2));
			TXFrame.Write(this._TargetPageNumber);
			SetTXFrame(txAddress, _TXData, 2);
		}

		public override string ErrorDetails()
		{
			return string.Empty;
		}

#region Properties 
		public ushort PageDataSize
		{
			get
			{
				return _PageDataSize;
			}
		}

		/// <summary>
		/// Returns the internal array itself, so a later reply overwrites what a caller holds, and
		/// bytes past PageDataSize are left from earlier pages.
		/// </summary>
		public byte[] PageData
		{
			get
			{
				return _PageData;
			}
		}

		protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
		{
			if (rxByteReader.ReadUInt16() != _TargetPageNumber)
			{
				return ResultCode.COMMAND_RESPONSE_RDA_PAGE_NUMBER_MISMATCH;
			}

			_PageDataSize = rxByteReader.ReadUInt16();

			if (_PageDataSize <= 0)
			{
				return ResultCode.COMMAND_RESPONSE_DATA_UNDERSIZE;
			}

			if (_PageDataSize > MAXIMUM_DATA_PAGE_SIZE)
			{
				return ResultCode.COMMAND_RESPONSE_DATA_OVERSIZE;
			}

			rxByteReader.Read(_PageData, 0, _PageDataSize);
			return ResultCode.OK;
		}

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
		#endregion
		#endregion
	}
}
