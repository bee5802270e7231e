using System;
using System.IO;

namespace CALVAVO.GaldeNo
{
	/// <summary>
	/// An instance of this class retrieves the full path name of the currently downloaded "authoring tool" Super project configuration (i.e. ODIN#SubProject), if any.
	/// This command is included to support loading device (i.e. Sensor accessible) super projects.
	/// Update for configuration v4
	/// </summary>
	public class CommandRCN : CommandBase
	{
		public static readonly byte COMMAND_ID                            = 149;
		public static readonly int MAXIMUM_CONFIGURATION_NAME_LENGTH      = 20;
		/// <summary>
		/// 22 bytes: 2 bytes of framing plus a fixed 20-byte name field.
		/// </summary>
		public static readonly ushort EXPECTED_DATA_SIZE                  = Convert.ToUInt16(2 + MAXIMUM_CONFIGURATION_NAME_LENGTH);

		private string _ConfigurationName                                 = "";

		/// <summary>
		/// Constructor for CommandRCN class.
		/// </summary>
		public CommandRCN() : base(COMMAND_ID, EXPECTED_DATA_SIZE, CommandBase.SuccessCodeOption.INCLUDED) { }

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
		/// This is a copy of the configured user name for the super project if one has been set. Otherwise, it is blank.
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

			// Clearing the name first means a blank name in the response yields an empty string.
			_ConfigurationName                                                = "";

			// Reading stops at the first zero byte or after 20 bytes. Each byte becomes the
			// character with the same code.
			for (int i = 0; i < MAXIMUM_CONFIGURATION_NAME_LENGTH; i++)							                // Start of ASCII string
			{
				b                                                       = rxByteReader.ReadByte();
				if (b <= 0)
					break;
				_ConfigurationName += Convert.ToChar(b).ToString();
			}

			return ResultCode.OK;
		}

		/// <summary>
		/// Read only access to the configuration name.
		/// </summary>
		public string ConfigurationName
		{
			get
			{
				return _ConfigurationName;
			}
		}

	} // CommandRCN class
}  // GaldeNo namespace
