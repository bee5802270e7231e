using System;
using System.IO;
using CALVAVO.Networking;
using CALVAVO.Networking2;
using CALVAVO.Model;
using CALVAVO.Model.Property;
using Boolean = System.Boolean;

namespace CALVAVO.GaldeNo
{

	/// <summary>
	/// An instance of this class command retrieves the Ethernet connectivity information for the device.
	/// </summary>
	public class CommandRDN : CommandBase, ICommandRDN
	{
		public static readonly byte COMMAND_ID                          = 114;
		public static readonly ushort EXPECTED_DATA_SIZE                = 25;

		private Boolean _EthernetEnabled                                = false;
		private Boolean _DHCPEnabled                                    = false;
		private Boolean _QuickSetIPFlag                                 = false;
        /// <summary>
        /// These address objects are filled in place by each response rather than replaced.
        /// </summary>
        private readonly IPv4Address _IPAddress                         = new IPv4Address();
        private readonly IPv4Address _NetworkMask                       = new IPv4Address();
        private readonly IPv4Address _GatewayAddress                    = new IPv4Address();
        private LinkOptionType _LinkOption                              = LinkOptionType.AUTO_NEGOTIATE;
        private readonly ModbusSettings _ModbusSettings                 = new ModbusSettings();
		private readonly EIPPCCCSettings _EIPSettings					= new EIPPCCCSettings();

        /// <summary>
        /// Constructor for CommandRDN class.
        /// </summary>
        public CommandRDN() : base(COMMAND_ID, EXPECTED_DATA_SIZE, CommandBase.SuccessCodeOption.INCLUDED) { }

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
		/// The reader's stream is expect to be configured to the start of the payload.<para />
		/// Stream contents:<para />
		/// <code>
		/// Range              | Data Item
		/// -------------------+------------------------
		/// A-A+SIZE           | IP(v4) Address
		/// -------------------+------------------------
		/// B-B+SIZE           | Network Mask
		/// -------------------+------------------------
		/// C-C+SIZE           | Gateway Address
		/// -------------------+------------------------
		/// D-D+1              | Link Option Major Value
		/// -------------------+------------------------
		/// E-E+1              | Link Option Minor Value
		/// -------------------+------------------------
		/// F                  | Ethernet enabled
		/// -------------------+------------------------
		/// G                  | "New" DHCP Client Actively Running
		/// -------------------+------------------------
		/// H                  | DHCP Client Enabled
		/// </code>
		/// </param>
		/// <returns>
		/// Returns a result code indicating pass (ResultCode.OK) or a specific failure condition from the ResultCode
		/// enumeration.
		/// </returns>
		protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
		{
			ushort linkOptionMajor, linkOptionMinor; 

			// Each address is read raw, 4 bytes in wire order, into its object's own byte array.
			rxByteReader.Read(_IPAddress.AddressBytes, 0, Convert.ToInt32(IPv4Address.ADDRESS_SIZE_BYTES));           // Bytes 0 -> 3
			rxByteReader.Read(_NetworkMask.AddressBytes, 0, Convert.ToInt32(IPv4Address.ADDRESS_SIZE_BYTES));          // Bytes 4 -> 7

			rxByteReader.Read(_GatewayAddress.AddressBytes, 0, Convert.ToInt32(IPv4Address.ADDRESS_SIZE_BYTES));       // Bytes 8 -> 11

			// The link option values are only read here. They are mapped and validated after all
			// the flag bytes are consumed, so the reader always reaches byte 22.
			linkOptionMajor                   = rxByteReader.ReadUInt16();                                                 // Bytes 12 -> 13
			linkOptionMinor                   = rxByteReader.ReadUInt16();                                                 // Bytes 14 -> 15
			// Each flag is true only when its byte equals 1.
			_EthernetEnabled                  = rxByteReader.ReadByte() == byte.Parse("1");                                // Byte 16
			_QuickSetIPFlag                   = rxByteReader.ReadByte() == byte.Parse("1");                                // Byte 17
			_DHCPEnabled                      = rxByteReader.ReadByte() == byte.Parse("1");                                // Byte 18
			_ModbusSettings.SwapCharacterBytes  = rxByteReader.ReadByte() == byte.Parse("1");                              // Byte 19
			// A byte of 1 selects MSW then LSW. Any other value selects LSW then MSW.
			_ModbusSettings.NumericalFormat32Bit = rxByteReader.ReadByte() == byte.Parse("1")                              // Byte 20
													?NumericalFormat32Bit.SEND_MSW_THEN_LSW
													:NumericalFormat32Bit.SEND_LSW_THEN_MSW;
			_EIPSettings.SwapCharacterBytes     = rxByteReader.ReadByte() == byte.Parse("1");                              // Byte 21
			_EIPSettings.NumericalFormat32Bit   = rxByteReader.ReadByte() == byte.Parse("1")                               // Byte 22
													?NumericalFormat32Bit.SEND_MSW_THEN_LSW
													:NumericalFormat32Bit.SEND_LSW_THEN_MSW;
			// The reply ends here, so the EIP string length type keeps its default.

            #region Error checking on enum assignment
            // Major 1 is valid only with minor 0. Majors 2 and 3 accept minors 1 and 2. An invalid
            // combination returns an error after the addresses and flags have already been
            // updated, and leaves LinkOption unchanged.
            if (linkOptionMajor == 0x01)
            {
                if (linkOptionMinor != 0x00) return ResultCode.COMMAND_RESPONSE_RDN_CONTROL_SPEED_INVALID;
            }
            else if (linkOptionMajor == 0x02 || linkOptionMajor == 0x03)
            {
                if (linkOptionMinor != 0x01 && linkOptionMinor != 0x02) return ResultCode.COMMAND_RESPONSE_RDN_CONTROL_SPEED_INVALID;
            }
            // An unrecognised major value is not rejected; it reads as auto-negotiation.
            _LinkOption = new LinkOption(linkOptionMajor, linkOptionMinor).LinkOptionType;
            #endregion



            return ResultCode.OK;
		}

        /// <summary>
        /// Read only access to the ethernet enabled persisting flag.
        /// </summary>
        public Boolean EthernetEnabled
        {
            get
            {
                return _EthernetEnabled;
            }
        }

		/// <summary>
		/// Read only access to the DHCP client enabled persisting flag.
		/// </summary>
		public Boolean DHCPEnabled
		{
			get
			{
				return _DHCPEnabled;
			}
		}

        /// <summary>
        /// Read only access to the IP address of this device.
        /// </summary>
        public IPv4Address IPAddress
        {
            get
            {
                return _IPAddress;
            }
        }

        /// <summary>
        /// Read only access to the network mask.
        /// </summary>
        public IPv4Address NetworkMask
        {
            get
            {
                return _NetworkMask;
            }
        }

        /// <summary>
        /// Read only access to the network gateway IP address.
        /// </summary>
        public IPv4Address GatewayAddress
        {
            get
            {
                return _GatewayAddress;
            }
        }

        /// <summary>
        /// Read only access to the network link speed enumeration. 
        /// </summary>
        public LinkOptionType LinkOption
        {
            get
            {
                return _LinkOption;
            }
        }

		/// <summary>
		/// Read only access to the Modbus Client settings.
		/// </summary>
		public ModbusSettings ModbusSettings
		{
			get
			{
				return _ModbusSettings;
			}
		}

		/// <summary>
		/// Read only access to the EIP/PCCC Client settings.
		/// </summary>
		public EIPPCCCSettings EIPSettings
		{
			get
			{
				return _EIPSettings;
			}
		}

		/// <summary>
		/// This is the value from byte 17, true only when that byte is 1.
		/// </summary>
		public Boolean QuickSetIPFlag
		{
			get
			{
				return _QuickSetIPFlag;
			}
		}
    } // CommandRDN class
} // GaldeNo namespace
