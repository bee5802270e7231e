/*
 * Builds the 23-byte payload that writes network settings to a node: IP address, mask and gateway,
 * link duplex and speed codes, Ethernet and DHCP switches, then Modbus and EIPSettings data-format
 * flags. Callers set the value properties and fill the address and settings objects in place, then
 * call CreateCommand, which serializes them in a fixed order into a reused buffer for SetTXFrame.
 * ProcessResponsePayload reads nothing and returns OK.
 */
using System;
using System.IO;
using CALVAVO.Networking;
using CALVAVO.Networking2;
using CALVAVO.Model;
using CALVAVO.Model.Property;

namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// A command to write the network properties of an XS node
    /// </summary>
	public class CommandWRN : CommandBase
	{
		public static readonly byte COMMAND_ID = 0x52;
        public static readonly ushort EXPECTED_DATA_SIZE = 2;
        public static readonly ushort TX_DATA_SIZE = 23;

        /// <summary>
        /// Reused on every CreateCommand call; each call writes all 23 bytes again at the same
        /// offsets.
        /// </summary>
        readonly byte[] _TXData = new byte[TX_DATA_SIZE];
        readonly IPv4Address _IPAddress = new IPv4Address();
        readonly IPv4Address _NetworkMask = new IPv4Address();
        readonly IPv4Address _GatewayAddress = new IPv4Address();
        readonly ModbusSettings _ModbusSettings = new ModbusSettings();
        readonly EIPPCCCSettings _EIPSettings = new EIPPCCCSettings();
        bool _EthernetEnabled;
        bool _DHCPEnabled;
        /// <summary>
        /// Holds the enum's zero value until the LinkOption property is set.
        /// </summary>
        LinkOptionType _LinkOption;

		public CommandWRN() :
            base(COMMAND_ID, EXPECTED_DATA_SIZE) { }

		public override void CreateCommand(byte txAddress)
		{
            var stream = new MemoryStream(_TXData, 0, TX_DATA_SIZE);
            var txDataWriter = new BinaryWriter(stream);

            // LinkOption gives the duplex and speed codes for the selected option.
            var linkOption = new LinkOption(_LinkOption);
            ushort controlDuplex = linkOption.ControlDuplex;
            ushort controlSpeed = linkOption.ControlSpeed;

			// Write Network Value Settings
            txDataWriter.Write(_IPAddress.AddressBytes, 0, Convert.ToInt32(IPv4Address.ADDRESS_SIZE_BYTES));
			txDataWriter.Write(_NetworkMask.AddressBytes, 0, Convert.ToInt32(IPv4Address.ADDRESS_SIZE_BYTES));
			txDataWriter.Write(_GatewayAddress.AddressBytes, 0, Convert.ToInt32(IPv4Address.ADDRESS_SIZE_BYTES));
            // BinaryWriter writes a ushort little-endian, so a duplex code of 0x0102 goes out as
            // 0x02 then 0x01 at offsets 12 and 13; speed follows at 14 and 15.
            txDataWriter.Write(controlDuplex);
            txDataWriter.Write(controlSpeed);
            // Booleans go out as single bytes, 1 or 0: Ethernet enable at offset 16, DHCP at 17.
            txDataWriter.Write(Convert.ToByte(_EthernetEnabled ? 0x01 : 0x00));
            txDataWriter.Write(Convert.ToByte(_DHCPEnabled ? 0x01 : 0x00));

			// Write Database Settings
            txDataWriter.Write(Convert.ToByte(_ModbusSettings.SwapCharacterBytes ? 0x01 : 0x00));
            // Only SEND_MSW_THEN_LSW maps to 1; the other format is sent as 0.
            txDataWriter.Write(Convert.ToByte(_ModbusSettings.NumericalFormat32Bit == NumericalFormat32Bit.SEND_MSW_THEN_LSW ? 0x01 : 0x00));
            // The EIPSettings flags use the same 1/0 encoding as the Modbus pair, at offsets 20
            // and 21.
            txDataWriter.Write(Convert.ToByte(_EIPSettings.SwapCharacterBytes ? 0x01 : 0x00));
            txDataWriter.Write(Convert.ToByte(_EIPSettings.NumericalFormat32Bit == NumericalFormat32Bit.SEND_MSW_THEN_LSW ? 0x01 : 0x00));
            // Only LENGTH_32_BIT maps to 1; the other string length type is sent as 0.
            txDataWriter.Write(Convert.ToByte(_EIPSettings.StringLengthType == StringLengthType.LENGTH_32_BIT ? 0x01 : 0x00));

            // Sends the full buffer: 12 address bytes, 4 link bytes, 2 switch bytes and 5 format
            // bytes add up to TX_DATA_SIZE.
            SetTXFrame(txAddress, _TXData, TX_DATA_SIZE);
		}

		public override string ErrorDetails() =>
            string.Empty;

        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader) =>
            ResultCode.OK;

        #region Public Properties

        public bool EthernetEnabled
        {
            get => _EthernetEnabled;
            set => _EthernetEnabled = value;
        }

        public bool DHCPEnabled
        {
            get => _DHCPEnabled;
            set => _DHCPEnabled = value;
        }

        public LinkOptionType LinkOption
        {
            get => _LinkOption;
            set => _LinkOption = value;
        }

        /// <summary>
        /// Get-only: callers fill the returned address object in place before CreateCommand reads
        /// it.
        /// </summary>
        public IPv4Address IPAddress => _IPAddress;

        public IPv4Address NetworkMask => _NetworkMask;

        public IPv4Address GatewayAddress => _GatewayAddress;

        public ModbusSettings ModbusSettings => _ModbusSettings;

        public EIPPCCCSettings EIPSettings => _EIPSettings;

        #endregion Public Properties
	}
}
