/*
 * Builds the 40-byte payload for a longer network-settings write. It holds everything CommandWRN
 * sends, plus an actuation code, a network timeout and four extra flags, and the layout shifts
 * because three ushorts come after the link codes. Callers set the properties and fill the address
 * and settings objects, then call CreateCommand, which serializes them into a reused buffer for
 * SetTXFrame. Only 33 bytes are written, so the buffer's tail stays zero. ProcessResponsePayload
 * reads nothing and returns OK.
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
	public class CommandWRN2 : CommandBase
	{
		public static readonly byte COMMAND_ID = 0x53;
        public static readonly ushort EXPECTED_DATA_SIZE = 2;
        public static readonly ushort TX_DATA_SIZE = 40;

        /// <summary>
        /// Only offsets 0 to 32 are ever written, so bytes 33 to 39 keep the zeros they had at
        /// allocation and are sent as zeros.
        /// </summary>
        readonly byte[] _TXData = new byte[TX_DATA_SIZE];
        readonly IPv4Address _IPAddress = new IPv4Address();
        readonly IPv4Address _NetworkMask = new IPv4Address();
        readonly IPv4Address _GatewayAddress = new IPv4Address();
        readonly ModbusSettings _ModbusSettings = new ModbusSettings();
        readonly EIPPCCCSettings _EIPSettings = new EIPPCCCSettings();
        bool _EthernetEnabled;
        bool _DHCPEnabled;
        LinkOptionType _LinkOption;
        ushort _ActuationCode;
        ushort _NetworkTimeoutMilliseconds;
        bool _NetworkTimeoutEnabled;
        bool _QuickSetIPFlag;
        bool _CveEnabled; // Configuration View Enabled
        bool _LveEnabled; // Live View Enabled

		public CommandWRN2() :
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
            // Duplex and speed sit at offsets 12 to 15, little-endian; for example, a speed code
            // of 0x0003 goes out as 0x03 then 0x00.
            txDataWriter.Write(controlDuplex);
            txDataWriter.Write(controlSpeed);
            // The actuation code goes at offsets 16 and 17, two zero bytes at 18 and 19, and the
            // timeout at 20 and 21.
            txDataWriter.Write(ActuationCode);
            txDataWriter.Write((ushort)0);
            // The timeout value is sent whether or not NetworkTimeoutEnabled is set, because that
            // flag travels separately at offset 29. As a ushort it cannot exceed 65535 ms.
            txDataWriter.Write(NetworkTimeoutMilliseconds);
            // The Ethernet and DHCP flags land at offsets 22 and 23, six bytes later than in
            // CommandWRN's layout.
            txDataWriter.Write(Convert.ToByte(_EthernetEnabled ? 0x01 : 0x00));
            txDataWriter.Write(Convert.ToByte(_DHCPEnabled ? 0x01 : 0x00));

			// Write Database Settings
            txDataWriter.Write(Convert.ToByte(_ModbusSettings.SwapCharacterBytes ? 0x01 : 0x00));
            txDataWriter.Write(Convert.ToByte(_ModbusSettings.NumericalFormat32Bit == NumericalFormat32Bit.SEND_MSW_THEN_LSW ? 0x01 : 0x00));
            txDataWriter.Write(Convert.ToByte(_EIPSettings.SwapCharacterBytes ? 0x01 : 0x00));
            txDataWriter.Write(Convert.ToByte(_EIPSettings.NumericalFormat32Bit == NumericalFormat32Bit.SEND_MSW_THEN_LSW ? 0x01 : 0x00));
            txDataWriter.Write(Convert.ToByte(_EIPSettings.StringLengthType == StringLengthType.LENGTH_32_BIT ? 0x01 : 0x00));
            // The timeout-enable, quick-set IP, configuration-view and live-view flags fill
            // offsets 29 to 32, the last bytes written.
            txDataWriter.Write(Convert.ToByte(_NetworkTimeoutEnabled ? 0x01 : 0x00));
            txDataWriter.Write(Convert.ToByte(_QuickSetIPFlag ? 0x01 : 0x00));
            txDataWriter.Write(Convert.ToByte(_CveEnabled ? 0x01 : 0x00));
            txDataWriter.Write(Convert.ToByte(_LveEnabled ? 0x01 : 0x00));

            // Sends all 40 bytes, including the seven trailing zero bytes.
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

        public IPv4Address IPAddress => _IPAddress;

        public IPv4Address NetworkMask => _NetworkMask;

        public IPv4Address GatewayAddress => _GatewayAddress;

        public ModbusSettings ModbusSettings => _ModbusSettings;

        public EIPPCCCSettings EIPSettings => _EIPSettings;

        public ushort ActuationCode
        {
            get => _ActuationCode;
            set => _ActuationCode = value;
        }

        /// <summary>
        /// Stored as given; the only range limit is that of ushort.
        /// </summary>
        public ushort NetworkTimeoutMilliseconds
        {
            get => _NetworkTimeoutMilliseconds;
            set => _NetworkTimeoutMilliseconds = value;
        }

        public bool NetworkTimeoutEnabled
        {
            get => _NetworkTimeoutEnabled;
            set => _NetworkTimeoutEnabled = value;
        }

        public bool QuickSetIPFlag
        {
            get => _QuickSetIPFlag;
            set => _QuickSetIPFlag = value;
        }

        public bool CveEnabled
        {
            get => _CveEnabled;
            set => _CveEnabled = value;
        }

        public bool LveEnabled
        {
            get => _LveEnabled;
            set => _LveEnabled = value;
        }

        #endregion Public Properties
	}
}
