/*
 * Builds a request with no payload and decodes a reply of four numbers: a 32-bit CRC, a 32-bit
 * size and two 16-bit page values. The read-only properties expose these values, and each stays
 * zero until a reply has been processed.
 */
using System.IO;

namespace CALVAVO.GaldeNo
{
	public class CommandRNC : CommandBase
	{
		public static readonly byte COMMAND_ID = 0xB4;

		public static readonly ushort EXPECTED_DATA_SIZE = 14;

		private uint _NotesCRC;
		private uint _NotesSize;
		private ushort _NotesPageCount;
		private ushort _NotesPageSize;

		public CommandRNC()
			: base(COMMAND_ID,
					EXPECTED_DATA_SIZE,
					CommandBase.SuccessCodeOption.INCLUDED)
		{
		}

		#region Command management

		public override void CreateCommand(byte txAddress)
		{
			SetTXFrame(txAddress, null, 0);

		}

		public override string ErrorDetails()
		{
			return string.Empty;
		}

		/// <summary>
		/// Reads the four values in reply order with little-endian BinaryReader calls, 12 bytes in
		/// all, so reordering these lines would shuffle the values between fields.
		/// </summary>
		protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
		{
			//read out 14 bytes
			this._NotesCRC = rxByteReader.ReadUInt32();
			this._NotesSize = rxByteReader.ReadUInt32();
			this._NotesPageCount = rxByteReader.ReadUInt16();
			this._NotesPageSize = rxByteReader.ReadUInt16();

			return ResultCode.OK;
		}

		#endregion
		#region Properties 

		public uint NotesCRC
		{
			get { return this._NotesCRC; }
		}

		public uint NotesSize
		{
			get { return this._NotesSize; }
		}

		public ushort NotesPageCount
		{
			get{return this._NotesPageCount;}
		}

		public ushort NotesPageSize
		{
			get { return this._NotesPageSize; }
		}
		#endregion
	}
}
