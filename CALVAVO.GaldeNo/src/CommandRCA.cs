using System;
using System.IO;

namespace CALVAVO.GaldeNo
{
	/// <summary>
	/// An instance of this class retrieves the author of the currently downloaded "authoring tool" configuration, if any.
	/// </summary>
	public class CommandRCA : CommandBase
	{
		public static readonly byte COMMAND_ID                            = 151;
		public static readonly int MAXIMUM_AUTHOR_NAME_LENGTH            = 32;
		/// <summary>
		/// 34 bytes: 2 bytes of framing plus a fixed 32-byte name field.
		/// </summary>
		public static readonly ushort EXPECTED_DATA_SIZE                  = Convert.ToUInt16(2 + MAXIMUM_AUTHOR_NAME_LENGTH);

		private string _AuthorName                                        = "";

		/// <summary>
		/// Constructor for CommandRCA class.
		/// </summary>
		public CommandRCA() : base(COMMAND_ID, EXPECTED_DATA_SIZE, CommandBase.SuccessCodeOption.INCLUDED) { }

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
			SetTXFrame(txAddress);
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
		/// Name               | Specified by other command
		/// </code>
		/// </param>
		/// <returns>
		/// Returns a result code indicating pass (ResultCode.OK) or a specific failure condition from the ResultCode
		/// enumeration.
		/// </returns>
		protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
		{
			byte b;

			// The name is cleared first so that an empty field yields an empty string, never an
			// older name.
			_AuthorName                               = "";
            
			// Reading stops at the first zero byte or after 32 bytes, whichever comes first. Bytes
			// after the terminator are left unread.
			for (int i = 0; i < MAXIMUM_AUTHOR_NAME_LENGTH; i++)							        // Start of ASCII string
			{
				b = rxByteReader.ReadByte();
				if (b <= 0)
					break;
				// Each byte maps to the character with the same code, so values above 127 become
				// Latin-1 characters, not UTF-8.
				_AuthorName += Convert.ToChar(b).ToString();
			}

			return ResultCode.OK;
		}

		/// <summary>
		/// Read only access to the name of the configuration author.
		/// </summary>
		public string AuthorName
		{
			get
			{
				return _AuthorName;
			}
		}

	} // CommandRCA class
}  // GaldeNo namespace
