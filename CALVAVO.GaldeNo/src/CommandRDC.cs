using System;
using System.IO;
using CALVAVO.Device;

namespace CALVAVO.GaldeNo
{
	/// <summary>
	/// 	An instance of this class command retrieves the Configuration data Cyclic Redundancy Check (CRC) value.
	/// </summary>
	public class CommandRDC : CommandBase
	{
		public static readonly byte COMMAND_ID                            = 179;
		/// <summary>
		/// 16 bytes: 2 bytes of framing plus 14 payload bytes.
		/// </summary>
		public static readonly ushort EXPECTED_DATA_SIZE                  = 16;

		// <item role="field" type="uint">The current device configuration data's CRC value.</item>
		private uint _CRC                                                 = 0;
		// <item role="field" type="uint">The configuration data size in bytes</item>
		private uint _ConfigurationSize                                   = 0;
		// <item role="field" type="ushort">Count of configuration data pages</item>
		private ushort _ConfigurationPageCount;
		// <item role="field" type="ushort">Size of each configurarion data page</item>
		private ushort _ConfigurationPageSize;
		// <item role="field" type="Boolean">At least a partial configuration is available to be read over the bus.</item>
		private Boolean _ConfigurationReadable;
		// <item role="field" type="Boolean">The current configuration is confirmed/valid.</item>
		private Boolean _ConfigurationConfirmed;


		/// <summary>
		/// Constructor for CommandRDC class.
		/// </summary>
		public CommandRDC() : base(COMMAND_ID, EXPECTED_DATA_SIZE, CommandBase.SuccessCodeOption.INCLUDED) { }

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
		/// Configuration CRC  | The 32-bit CRC value of the current RAM buffer.
		/// -------------------+------------------------
		/// Configuration Size | The size of the cached configuration.
		/// -------------------+------------------------
		/// Page count         | The count of configuration data pages.
		/// -------------------+------------------------
		/// Page size          | The configuration data page size.
		/// -------------------+------------------------
		/// Readable           | The configuration is readable flag.
		/// -------------------+------------------------
		/// Confirmed          | The configuration is confirmed flag.
		/// </code>
		/// </param>
		/// <returns>
		/// Returns a result code indicating pass (ResultCode.OK) or a specific failure condition from the ResultCode
		/// enumeration.
		/// </returns>
		protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
		{
			// Multi-byte fields are little-endian. The order of these reads must match the wire
			// layout.
			this._CRC                                   = rxByteReader.ReadUInt32();				          // Bytes 0 -> 3
			this._ConfigurationSize                     = rxByteReader.ReadUInt32();				          // Bytes 4 -> 7
			this._ConfigurationPageCount                = rxByteReader.ReadUInt16();			              // Bytes 8 -> 9
			this._ConfigurationPageSize                 = rxByteReader.ReadUInt16();			              // Bytes 10 -> 11
			// A flag is true only when its byte is exactly 1. Any other non-zero value reads as
			// false.
			this._ConfigurationReadable                 = rxByteReader.ReadByte() == byte.Parse("01");        // Byte 12
			this._ConfigurationConfirmed                = rxByteReader.ReadByte() == byte.Parse("01");        // Byte 13
			return ResultCode.OK;
		}

		/// <summary>
		/// Read only access to the CALVAVO device configuration CRC value.
		/// </summary>
		public uint CRC
		{
			get
			{
				return this._CRC;
			}
		}

		/// <summary>
		/// Read only access to the configuration data size in bytes.
		/// </summary>
		public uint ConfigurationSize
		{
			get
			{
				return this._ConfigurationSize;
			}
		}

		/// <summary>
		/// The count of configuration data pages.
		/// </summary>
		public ushort ConfigurationPageCount
		{
			get
			{
				return this._ConfigurationPageCount;
			}
		}

		/// <summary>
		/// The size of each configuration page.
		/// </summary>
		public ushort ConfigurationPageSize
		{
			get
			{
				return this._ConfigurationPageSize;
			}
		}

		/// <summary>
		/// The available configuration data is "readable" flag.
		/// </summary>
		public Boolean ConfigurationReadable
		{
			get
			{
				return this._ConfigurationReadable;
			}
		}

		/// <summary>
		/// The available configuration data is confirmed/valid flag. I.e. Created on the device and stored
		/// in the device NVRAM.
		/// </summary>
		public Boolean ConfigurationConfirmed
		{
			get
			{
				return this._ConfigurationConfirmed;
			}
		}

	} // CommandRDC class
} // GaldeNo namespace
