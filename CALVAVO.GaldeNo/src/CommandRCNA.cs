using System;
using System.Text;
using System.IO;

namespace CALVAVO.GaldeNo
{

	/// <summary>
	/// An instance of this class retrieves the name of the controller.
	/// </summary>
	public class CommandRCNA : CommandBase
	{
		public static readonly byte COMMAND_ID = 157;
		public static readonly int MAX_CONTROLLER_NAME_LENGTH = 31;
		/// <summary>
		/// 32 bytes: up to 31 name characters plus room for a terminating zero.
		/// </summary>
		public static readonly int CONTROLLER_NAME_BUFFER_LENGTH = MAX_CONTROLLER_NAME_LENGTH + 1;
		/// <summary>
		/// 2 bytes of framing plus the 32-byte buffer. This size and CONTROLLER_NAME_BUFFER_LENGTH
		/// must change together.
		/// </summary>
		public static readonly ushort EXPECTED_DATA_SIZE = 34; // Bus address (1) + Success code (1) + Payload (32)
		byte[] _dataBytes;
		public string ControllerName = "";

		/// <summary>
		/// Constructor for CommandRCNA class.
		/// </summary>
		public CommandRCNA() : base(COMMAND_ID, EXPECTED_DATA_SIZE, CommandBase.SuccessCodeOption.INCLUDED) {  }

		/// <summary>
		/// Processes the data payload of a DEVICE_RESPONSE_OK frame created in response to this command.
		/// </summary>
		/// <param name="rxByteReader"></param>
		/// <returns></returns>
		protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
		{
			// A new array is allocated on each response, so a previous name's bytes never leak
			// into this one.
			_dataBytes = new Byte[CONTROLLER_NAME_BUFFER_LENGTH];

			// 32B Payload = Controller name
			if (rxByteReader.Read(_dataBytes, 0, CONTROLLER_NAME_BUFFER_LENGTH) != CONTROLLER_NAME_BUFFER_LENGTH)
			{
				// A short read throws an exception instead of returning a ResultCode, so callers
				// must handle the exception.
				throw new System.ArgumentException("CommandRCNA: Controller Name Bytes Size Not Match.");
			}

			// Unlike the other name commands, this one decodes the name as UTF-8, so multi-byte
			// characters survive.
			ControllerName = System.Text.Encoding.UTF8.GetString(_dataBytes, 0, _dataBytes.Length);

			// Remove the trailing character '\0'
			ControllerName = ControllerName.Trim('\0');

			return ResultCode.OK;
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
		/// Returns a human readable definition of a cause of a specific error response returned by the remote device.
		/// </summary>
		/// <returns>Human readable definition of a cause of a specific error response returned by the remote
		/// device.</returns>
		public override string ErrorDetails()
		{
			return String.Empty;
		}
	} 
}
