using System;
using System.IO;

namespace CALVAVO.GaldeNo
{

	/// <summary>
	/// An instance of this class command reads the CALVAVO remote/slave bus protocol ID number.
	/// </summary>
	public class CommandPPI : CommandBase
	{
		public static readonly byte COMMAND_ID              = 104;
		/// <summary>
		/// 6 bytes: 2 bytes of framing plus the 4-byte protocol ID.
		/// </summary>
		public static readonly ushort EXPECTED_DATA_SIZE    = 6;

		// <item role="field" type="uint">Encapsulated property for CALVAVO remote/slave bus protocol ID number value.</item>
		private uint _ProtocolID;

		/// <summary>
		/// Constructor for CommandPPI class.
		/// </summary>
		public CommandPPI() : base(COMMAND_ID, EXPECTED_DATA_SIZE, CommandBase.SuccessCodeOption.INCLUDED) { }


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
		/// Protocol ID        | The version of the remote/slave protocol
		/// </code>
		/// </param>
		/// <returns>
		/// Returns a result code indicating pass (ResultCode.OK) or a specific failure condition from the ResultCode
		/// enumeration.
		/// </returns>
		protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
		{
			// Read as a little-endian uint32.
			this._ProtocolID   = rxByteReader.ReadUInt32();						// Bytes 0 -> 3
	
			return ResultCode.OK;
		}

		/// <summary>
		/// Read only access to the CALVAVO remote/slave bus protocol ID number value.
		/// </summary>
		public uint ProtocolID
		{
			get
			{
				return _ProtocolID;
			}
		}

	} // CommandPPI class
} // GaldeNo namespace
