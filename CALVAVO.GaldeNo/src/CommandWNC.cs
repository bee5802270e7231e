/*
 * Builds the request that carries the notes header. CRC, notes size and page count are set through
 * the properties, then CreateCommand writes them little-endian into a reused 10-byte buffer passed
 * to SetTXFrame. The reply has no fields of its own; ProcessResponsePayload consumes nothing and
 * returns OK.
 */
using System.IO;

namespace CALVAVO.GaldeNo
{
	/// <summary>
	/// Sends the notes header: CRC, size and page count, 4 + 4 + 2 = 10 bytes.
	/// </summary>
	public class CommandWNC : CommandBase
	{
		public static readonly byte COMMAND_ID = 0xA4;

		public static readonly ushort EXPECTED_DATA_SIZE = 2;

		public static readonly ushort TX_PAYLOAD_SIZE = 10;

		private uint _CRC;

		private uint _NotesSize;

		private ushort _NotesPageCount;

		/// <summary>
		/// Each CreateCommand fills all 10 bytes, so reusing the buffer leaves nothing from an
		/// earlier call.
		/// </summary>
		private readonly byte[] _TXData = new byte[TX_PAYLOAD_SIZE];

		public CommandWNC()
			: base(COMMAND_ID,
					EXPECTED_DATA_SIZE,
					CommandBase.SuccessCodeOption.INCLUDED)
		{
		}

		#region Command management

		public override void CreateCommand(byte txAddress)
		{
			BinaryWriter TXFrame = new BinaryWriter(new MemoryStream(this._TXData, 0, TX_PAYLOAD_SIZE));

			// Write order fixes the wire layout of the 10-byte payload.
			TXFrame.Write(this._CRC);
			TXFrame.Write(this._NotesSize);
			// The ushort page count takes the last 2 bytes: 3 pages go out as 03 00 at offsets 8
			// and 9.
			TXFrame.Write(this._NotesPageCount);

			SetTXFrame(txAddress, this._TXData, TX_PAYLOAD_SIZE);
		}

		public override string ErrorDetails()
		{
			return string.Empty;
		}

		protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
		{
			return ResultCode.OK;
		}
		#endregion

		#region Properties 
		/// <summary>
		/// Setters do no validation, and a new value is sent only at the next CreateCommand.
		/// </summary>
		public uint CRC
		{
			get
			{
				return this._CRC;
			}
			set
			{
                if (value != this._CRC)
				{
					this._CRC = value;
				}
            }
		}

		public uint NotesSize
		{
			get
			{
				return this._NotesSize;
			}
			set
			{
                if (value != this._NotesSize)
				{
					this._NotesSize = value;
				}
            }
		}

		public ushort NotesPageCount
		{
			get
			{
				return this._NotesPageCount;
			}
			set
			{
                if (value != this._NotesPageCount)
				{
					this._NotesPageCount = value;
				}
            }
		}
		#endregion
	}
}
