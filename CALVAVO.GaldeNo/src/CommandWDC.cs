/*
 * Builds the request that sends a configuration header. The caller sets the four values through
 * properties, then CreateCommand packs them into a reused 12-byte buffer and passes it to
 * SetTXFrame. Values changed after CreateCommand are not sent unless it is called again. The reply
 * carries no fields of its own: ProcessResponsePayload reads nothing and returns OK.
 */
using System;
using System.IO;

namespace CALVAVO.GaldeNo
{
	/// <summary>
	/// Sends the configuration header: CRC, size, page count and format ID, 4 + 4 + 2 + 2 = 12
	/// bytes.
	/// </summary>
	public class CommandWDC:CommandBase
	{
		public static readonly byte COMMAND_ID = 0xA3;

		public static readonly ushort EXPECTED_DATA_SIZE = 2;

		public static readonly ushort TX_PAYLOAD_SIZE = 12;

		private uint _CRC;

		private uint _ConfigurationSize;

		private ushort _ConfigurationPageCount;

		/// <summary>
		/// Format ID defaults to 1 unless set before CreateCommand.
		/// </summary>
		private ushort _FormatID = 0x0001;

		/// <summary>
		/// Reused across calls; each CreateCommand writes all 12 bytes, so nothing from an earlier
		/// call remains.
		/// </summary>
		private readonly byte[] _TXData = new byte[TX_PAYLOAD_SIZE];

		public CommandWDC()
			: base(COMMAND_ID,
					EXPECTED_DATA_SIZE,
					CommandBase.SuccessCodeOption.INCLUDED)
		{
		}

		#region Command management

		public override void CreateCommand(byte txAddress)
		{
			// The MemoryStream wraps a fixed array, so writing past 12 bytes throws
			// NotSupportedException instead of growing the buffer.
			BinaryWriter TXFrame = new BinaryWriter(new MemoryStream(this._TXData, 0, TX_PAYLOAD_SIZE));

			// Write order sets the wire layout and must stay CRC, size, page count, format ID.
			TXFrame.Write(this._CRC);
			// BinaryWriter writes little-endian, so a size of 4096 (0x00001000) goes out as 00 10
			// 00 00.
			TXFrame.Write(this._ConfigurationSize);
			TXFrame.Write(this._ConfigurationPageCount);
			TXFrame.Write(this._FormatID);

			SetTXFrame(txAddress, this._TXData, TX_PAYLOAD_SIZE);
		}

		public override String ErrorDetails()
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
		/// None of the properties checks ranges, and nothing here derives CRC, size or page count
		/// from the configuration data; the caller supplies them.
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

		public uint ConfigurationSize
		{
			get
			{
				return this._ConfigurationSize;
			}
			set
			{
                if (value != this._ConfigurationSize)
				{
					this._ConfigurationSize = value;
				}
            }
		}

		public ushort ConfigurationPageCount
		{
			get
			{
				return this._ConfigurationPageCount;
			}
			set
			{
                if (value != this._ConfigurationPageCount)
				{
					this._ConfigurationPageCount = value;
				}
            }
		}

		public ushort FormatID
		{
			get
			{
				return this._FormatID;
			}
			set
			{
                if (value != this._FormatID)
				{
					this._FormatID = value;
				}
            }
		}
		#endregion
	}
}
