/*
 * Asks for a value with an empty request and keeps the first six reply bytes as the raw serial
 * number bytes, which GetSerialNumberValue decodes as UTF-8 text.
 */
using System;
using System.IO;
using System.Text;

namespace CALVAVO.GaldeNo
{
	public class CommandRUS : CommandBase
	{
		public static readonly byte COMMAND_ID = 0x80;
		public static readonly ushort EXPECTED_DATA_SIZE = 8;
		private byte[] _serialNumberBytes;

		public CommandRUS()
			: base(COMMAND_ID,
					EXPECTED_DATA_SIZE,
					CommandBase.SuccessCodeOption.INCLUDED)
		{

		}

		public override void CreateCommand(byte txAddress)
		{
			SetTXFrame(txAddress, null, 0);

		}

		public override string ErrorDetails()
		{
			return string.Empty;
		}

		protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
		{
			_serialNumberBytes = rxByteReader.ReadBytes(6);

			return ResultCode.OK;

		}

		/// <summary>
		/// Trailing NUL bytes are trimmed before parsing, so the text 1234 followed by two zero
		/// bytes yields 1234. Before any reply the byte array is still null, so call this only
		/// after a reply has been processed.
		/// </summary>
		public uint GetSerialNumberValue()
		{
			//change byte to serial
			string serialNumberText = Encoding.UTF8.GetString(_serialNumberBytes).TrimEnd('\0');

			uint serialNumber = 0;
			// A non-numeric serial leaves serialNumber at 0, so 0 means unreadable as well as a zero
			// serial.
			uint.TryParse(serialNumberText, out serialNumber);
			return serialNumber;
		}

		public byte[] GetSerialNumberBytes()
		{
			return _serialNumberBytes;
		}
	}
}
