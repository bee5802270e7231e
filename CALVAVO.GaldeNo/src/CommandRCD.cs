using System;
using System.IO;

namespace CALVAVO.GaldeNo
{
	/// <summary>
	/// An instance of this class command retrieves cached ASCII date and time of when the device configuration in the
	/// device RAM buffer was generated.
	/// </summary>
	public class CommandRCD : CommandBase
	{
		public static readonly byte COMMAND_ID                                = 150;
		public static readonly int MAXIMUM_CONFIGURATION_DATE_LENGTH         = 12;
		public static readonly int MAXIMUM_CONFIGURATION_TIME_LENGTH         = 8;
		/// <summary>
		/// 22 bytes: 2 bytes of framing, a 12-byte date field and an 8-byte time field.
		/// </summary>
		public static readonly ushort EXPECTED_DATA_SIZE                      = Convert.ToUInt16(2 + MAXIMUM_CONFIGURATION_DATE_LENGTH + MAXIMUM_CONFIGURATION_TIME_LENGTH);

		private string _ConfigurationDate                                     = "";
		private string _ConfigurationTime                                     = "";

		/// <summary>
		/// Constructor for CommandRCD class.
		/// </summary>
		public CommandRCD() : base(COMMAND_ID, EXPECTED_DATA_SIZE, CommandBase.SuccessCodeOption.INCLUDED) { }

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
		/// Date               | The ASCII date from the "compiled" link time stamp
		/// -------------------+------------------------
		/// Time               | The ASCII time from the "compiled" link time stamp
		/// </code>
		/// </param>
		/// <returns>
		/// Returns a result code indicating pass (ResultCode.OK) or a specific failure condition from the ResultCode
		/// enumeration.
		/// </returns>
		protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
		{
			byte b;

			_ConfigurationDate                                                = "";

			// All 12 date bytes are always consumed, with zero bytes skipped rather than ending
			// the loop. This keeps the time field starting at payload offset 12.
			for (int i = 0; i < MAXIMUM_CONFIGURATION_DATE_LENGTH; i++)
			{
				b = rxByteReader.ReadByte();
				if (b > 0)                                                       // Null terminated ASCII string
				{
					_ConfigurationDate += Convert.ToChar(b).ToString();
				}
			}

			_ConfigurationTime                                                = "";

			// The time field ends at its first zero byte or after 8 bytes. Nothing follows it, so
			// an early stop does not misalign anything.
			for (int i = 0; i < MAXIMUM_CONFIGURATION_TIME_LENGTH; i++)							                // Start of ASCII string
			{
				b                                                       = rxByteReader.ReadByte();
				if (b <= 0)
					break;
				_ConfigurationTime += Convert.ToChar(b).ToString();
			}

			return ResultCode.OK;
		}

		/// <summary>
		/// Read only access to the formatted date when the device configuration cached in the RAM buffer was created.
		/// </summary>
		public string ConfigurationDate
		{
			get
			{
				return _ConfigurationDate;
			}
		}

		/// <summary>
		/// Read only access to the formatted time when the device configuration cached in the RAM buffer was created.
		/// </summary>
		public string ConfigurationTime
		{
			get
			{
				return _ConfigurationTime;
			}
		}

	} // CommandRCD class
} // GaldeNo namespace
