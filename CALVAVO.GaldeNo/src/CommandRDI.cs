using System;
using System.IO;
using CALVAVO.Networking;
using CALVAVO.Networking2;

namespace CALVAVO.GaldeNo
{
	/// <summary>
	/// An instance of this class command retrieves the device advertised Media Access Control (MAC) Internet addressing.
	/// </summary>
	public class CommandRDI : CommandBase
	{
		public static readonly byte COMMAND_ID                                    = 116;
		/// <summary>
		/// 2 bytes of framing plus the MAC address length. Six address bytes give 8.
		/// </summary>
		public static readonly ushort EXPECTED_DATA_SIZE                          = Convert.ToUInt16(2 + MACAddress.ADDRESS_SIZE_BYTES);
		private readonly MACAddress _MACAddress                                   = new MACAddress();

		/// <summary>
		/// Constructor for CommandRDI class.
		/// </summary>
		public CommandRDI() : base(COMMAND_ID, EXPECTED_DATA_SIZE, CommandBase.SuccessCodeOption.INCLUDED) { }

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
		public override void CreateCommand(byte txAddress)
		{
			SetTXFrame(txAddress);
		}

		/// <summary>
		/// Processes the data payload of a DEVICE_RESPONSE_OK frame created in response to this command.
		/// </summary>
		/// <param name="rxByteReader">The stream reader containing the OK response payload from the DEVICE_RESPONSE_OK frame.
		/// The reader's stream is expect to be configured to the start of the payload.<para />
		/// Stream contents:<para />
		/// <code>
		/// Range               | Data Item
		/// --------------------+------------------------
		/// Address             | MAC Address (MAC_SIZE bytes long)
		/// </code>
		/// </param>
		/// <returns>
		/// Returns a result code indicating pass (ResultCode.OK) or a specific failure condition from the ResultCode
		/// enumeration.
		/// </returns>
		protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
		{
			// The bytes are written straight into the existing MACAddress array. The same instance
			// is returned before and after every response.
			rxByteReader.Read(_MACAddress.AddressBytes, 0, Convert.ToInt32(MACAddress.ADDRESS_SIZE_BYTES));	// Bytes 0 -> 5
			return ResultCode.OK;
		}

		public MACAddress MACAddress
		{
			get
			{
				return _MACAddress;
			}
		}
		
	} // CommandRDI class
} // GaldeNo namespace
