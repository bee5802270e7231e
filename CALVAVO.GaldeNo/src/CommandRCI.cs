using System;
using System.IO;

namespace CALVAVO.GaldeNo
{
	/// <summary>
	/// An instance of this class retrieves the configuration information of the device.
	/// </summary>
	public class CommandRCI : CommandBase
	{
		public static readonly byte COMMAND_ID = 154;
		/// <summary>
		/// 18 bytes: 2 bytes of framing plus the 16 payload bytes read below.
		/// </summary>
		public static readonly ushort EXPECTED_DATA_SIZE = 18;
		/// <summary>
		/// This value is not enforced here. Callers compare it with the protocol ID from CommandPPI
		/// before sending this command.
		/// </summary>
		public static readonly int MIN_PROTOCOL_ID_SUPPORTED = 10;	// Config Version supported with Protocol ID 10 or higher

		private uint _ProtocolID;
		private uint _Config_Status;
		private ushort _ConfigMasterID;
		private ushort _ConfigFormatID;
		private byte _ProfilePad0;
		private byte _ProfilePad1;
		private byte _ProfilePad2;
		private byte _ProfilePad3;

		/// <summary>
		/// Constructor for CommandRCI class.
		/// </summary>
		public CommandRCI() : base(COMMAND_ID, EXPECTED_DATA_SIZE, CommandBase.SuccessCodeOption.INCLUDED) { }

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
        /// Protocol ID        | 
		/// -------------------+------------------------
		/// Config Status      | Bit-Mask of Active Configuration properties
		/// -------------------+------------------------
		/// Config Master ID   | Device ID of configuration master (ODIN)
		/// -------------------+------------------------
		/// Config Format ID   | Format type for configuration image
		/// -------------------+------------------------
		/// Pad                | Profile Pad Config Bytes 0 -> 3
		/// </code>
		/// </param>
		/// <returns>
		/// Returns a result code indicating pass (ResultCode.OK) or a specific failure condition from the ResultCode
		/// enumeration.
		/// </returns>
		protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
		{
			// The protocol ID is repeated in this payload and is stored independently of
			// CommandPPI.
			this._ProtocolID                   = rxByteReader.ReadUInt32();						// Bytes 0 -> 3
			this._Config_Status                = rxByteReader.ReadUInt32();						// Bytes 4 -> 7
			this._ConfigMasterID               = rxByteReader.ReadUInt16();						// Bytes 8 -> 9
			this._ConfigFormatID               = rxByteReader.ReadUInt16();						// Bytes 10 -> 11
			// The four pad bytes are kept raw. Only bit 0 of the first one is interpreted, by
			// IsfactoryDefaultConfig.
			this._ProfilePad0                  = rxByteReader.ReadByte();						// Bytes 12
			this._ProfilePad1                  = rxByteReader.ReadByte();						// Bytes 13
			this._ProfilePad2                  = rxByteReader.ReadByte();						// Bytes 14
			this._ProfilePad3                  = rxByteReader.ReadByte();						// Bytes 15

			return ResultCode.OK;
		}

		/// <summary>
		/// Read only access to the device protocol ID.
		/// </summary>
		public uint ProtocolID
		{
			get
			{
				return _ProtocolID;
			}
		}

		/// <summary>
		/// Read only access to the bit-mask of active configuration properties.
		/// </summary>
		public uint Config_Status
		{
			get
			{
				return _Config_Status;
			}
		}

		/// <summary>
		/// Read only access to the device ID of configuration master (ODIN).
		/// </summary>
		public ushort ConfigMasterID
		{
			get
			{
				return _ConfigMasterID;
			}
		}

		/// <summary>
		/// Read only access to the format type for configuration image.
		/// </summary>
		public ushort ConfigFormatID
		{
			get
			{
				return _ConfigFormatID;
			}
		}

		/// <summary>
		/// Read only access to the Profile Pad Config Bytes 0 value.
		/// </summary>
		public byte ProfilePad0
		{
			get
			{
				return _ProfilePad0;
			}
		}

		/// <summary>
		/// Read only access to the Profile Pad Config Bytes 1 value.
		/// </summary>
		public byte ProfilePad1
		{
			get
			{
				return _ProfilePad1;
			}
		}

		/// <summary>
		/// Read only access to the Profile Pad Config Bytes 2 value.
		/// </summary>
		public byte ProfilePad2
		{
			get
			{
				return _ProfilePad2;
			}
		}

		/// <summary>
		/// Read only access to the Profile Pad Config Bytes 3 value.
		/// </summary>
		public byte ProfilePad3
		{
			get
			{
				return _ProfilePad3;
			}
		}

		/// <summary>
		/// True when bit 0 of pad byte 0 is set. For example, 0x01 and 0x03 both give true, and
		/// 0x02 gives false.
		/// </summary>
		public bool IsfactoryDefaultConfig
		{
			get
			{
				return ((_ProfilePad0 & 0x01) == 0x01);
			}
		}

	} // CommandRCI class
} // GaldeNo namespace
