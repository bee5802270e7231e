using System;
using System.IO;

namespace CALVAVO.GaldeNo
{
	/// <summary>
	/// An instance of this class retrieves the full path name of the currently downloaded "authoring tool" project configuration, if any.
	/// This command is included to support loading full projects directly onto a service port connected to a PC based "authoring tool".
	/// </summary>
	public class CommandRCP : CommandBase
	{
		public static readonly byte COMMAND_ID                            = 152;
		public static readonly int MAXIMUM_PROJECT_NAME_LENGTH           = 32;
		/// <summary>
		/// 34 bytes: 2 bytes of framing plus a fixed 32-byte project name field.
		/// </summary>
		public static readonly ushort EXPECTED_DATA_SIZE                  = Convert.ToUInt16(2 + MAXIMUM_PROJECT_NAME_LENGTH);

		private string _ProjectName                                       = "";

		/// <summary>
		/// Constructor for CommandRCP class.
		/// </summary>
		public CommandRCP() : base(COMMAND_ID, EXPECTED_DATA_SIZE, CommandBase.SuccessCodeOption.INCLUDED) { }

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
		/// <param name="rxByteReader">The stream reader containing the OK response payload from the DEVICE_RESPONSE_OK frame.
		/// This is a copy of the project name if one has been set. Otherwise, it is blank.
		/// The reader's stream is expect to be configured to the start of the payload.<para />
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

			_ProjectName                                                      = "";
                                                                                                                       
			// Reading stops at the first zero byte or after 32 bytes. Each byte becomes the
			// character with the same code.
			for (int i = 0; i < MAXIMUM_PROJECT_NAME_LENGTH; i++)												            // Start of ASCII string
			{
				b                                                       = rxByteReader.ReadByte();
				if (b <= 0)
					break;
				_ProjectName += Convert.ToChar(b).ToString();
			}

			return ResultCode.OK;
		}

		/// <summary>
		/// Read only access to the project name.
		/// </summary>
		public string ProjectName
		{
			get
			{
				return _ProjectName;
			}
		}

	} // CommandRCP class
}  // GaldeNo namespace
