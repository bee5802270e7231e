using System;
using System.IO;

namespace CALVAVO.GaldeNo
{
	/// <summary>
	/// An instance of this class command is a ping to the base module or expansion module connected through the serial
	/// bus.
	/// </summary>
	public class CommandPNG : CommandBase
	{
		public static readonly byte COMMAND_ID               = 62;
		public static readonly ushort EXPECTED_DATA_SIZE     = 1;

		/// <summary>
		/// Requests sent to this address are answered with direct addressing, so the responder's
		/// own address can be read from the reply.
		/// </summary>
		public static readonly byte TX_ADDRESS_PNG           = 42;  // '*' Used to get back response address
		
		private byte _ResponseAddress                        = 0;

		/// <summary>
		/// Constructor for CommandPNG class.
		/// </summary>
		public CommandPNG() : base(COMMAND_ID, EXPECTED_DATA_SIZE, CommandBase.SuccessCodeOption.EXCLUDED) { }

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
			// Clearing the address first means a ping that fails before the payload is parsed
			// reports 0, not the address from an earlier ping.
			ResponseAddress = 0;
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
		/// -------------------+----------------
		/// Response Address   | Self Address
		/// </code>
		/// </param>
		/// <returns>
		/// Returns a result code indicating pass (ResultCode.OK) or a specific failure condition from the ResultCode
		/// enumeration.
		/// </returns>
		protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
		{
			// This command is built with SuccessCodeOption.EXCLUDED, so the first payload byte is
			// compared to the ACK code instead of being treated as a success code.
			if (rxByteReader.ReadByte() != CommandBase.GALDENO_FRAME_ACK)	// <- byte expected to be the response's ACK code
				return ResultCode.COMMAND_RESPONSE_ACK_NOT_RECEIVED;

			// The address is taken straight from index 1 of the raw receive buffer, not from the
			// reader. The reader's position does not affect this value.
			ResponseAddress = RXBuffer[1];												// Response address should be right after the response ACK
			return ResultCode.OK;
		}

		/// <summary>
		/// Read only access to the response address with the OK response payload. This is the "echo** of  the address
		/// the PNG command since the response came back with direct bus addressing and PNG is done with wild card
		/// addressing.
		/// </summary>
		public byte ResponseAddress
		{
			get
			{
				return _ResponseAddress;
			}
			private set
			{
				if (value != _ResponseAddress)
				{
					_ResponseAddress = value;
				}
			}
		}

	} // CommandPNG class
}  // GaldeNo namespace
