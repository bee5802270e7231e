/*
 * Two services each send one network-settings read and expose the reply.
 * ReadNetworkSettingsService uses CommandRDN, and ReadNetworkSettingsService2 uses CommandRDN2,
 * which adds Profinet, actuation code, network timeout and further flags. Their properties read
 * straight from the command the base class sends, so they carry controller values only after the
 * service has finished. ApplyToEthernetSettings on each class copies the reply into a
 * Model.Property.Owner, and the second version carries its extra fields as well.
 */
using CALVAVO.GaldeNo;
using CALVAVO.Device;
using CALVAVO.Networking;
using CALVAVO.Networking2;

namespace CALVAVO.Model.Services
{
    public class ReadNetworkSettingsService : SingleCommandService<CommandRDN>
    {
        public ReadNetworkSettingsService()
            : base(ServiceType.NETWORK_SETTINGS_READ)
        {
        }

        /// <summary>
        /// Each property reads the command's reply field at call time; the service caches nothing
        /// itself.
        /// </summary>
        public bool EthernetEnabled => Command.EthernetEnabled;

        public bool DHCPEnabled => Command.DHCPEnabled;

        public IPv4Address IPAddress => Command.IPAddress;

        public IPv4Address NetworkMask => Command.NetworkMask;

        public IPv4Address GatewayAddress => Command.GatewayAddress;

        public LinkOptionType LinkOption => Command.LinkOption;

        public Model.Property.ModbusSettings ModbusSettings => Command.ModbusSettings;

        public Model.Property.EIPPCCCSettings EIPSettings => Command.EIPSettings;

        /// <summary>
        /// Addresses go through Copy on the owner's existing address objects instead of replacing
        /// them, while the other settings are plain assignments. Only the fields set here reach the
        /// owner, so DHCPEnabled stays on the service.
        /// </summary>
        public void ApplyToEthernetSettings(Model.Property.Owner ethernetProperties)
        {
            ReadNetworkSettingsService service = this;

            ethernetProperties.EthernetSettings.IPAddress.Copy(service.IPAddress);
            ethernetProperties.EthernetSettings.SubnetMask.Copy(service.NetworkMask);
            ethernetProperties.EthernetSettings.GatewayAddress.Copy(service.GatewayAddress);
            ethernetProperties.EthernetSettings.LinkOption = service.LinkOption;

            // The Modbus and EIP PCCC byte-swap and number-format options are copied field by
            // field rather than by sharing the settings objects.
            ethernetProperties.ModbusSettings.SwapCharacterBytes = service.ModbusSettings.SwapCharacterBytes;
            ethernetProperties.ModbusSettings.NumericalFormat32Bit = service.ModbusSettings.NumericalFormat32Bit;

            ethernetProperties.EIPPCCCSettings.SwapCharacterBytes = service.EIPSettings.SwapCharacterBytes;
            ethernetProperties.EIPPCCCSettings.NumericalFormat32Bit = service.EIPSettings.NumericalFormat32Bit;
            ethernetProperties.EIPPCCCSettings.StringLengthType = service.EIPSettings.StringLengthType;

            ethernetProperties.EthernetSettings.EthernetEnabled = service.EthernetEnabled;
        }
    }

    /// <summary>
    /// Counterpart built on CommandRDN2; it exposes all of the first class's values plus the fields
    /// below.
    /// </summary>
    public class ReadNetworkSettingsService2 : SingleCommandService<CommandRDN2>
    {
        public ReadNetworkSettingsService2()
            : base(ServiceType.NETWORK_SETTINGS_READ)
        {
        }

        public bool EthernetEnabled => Command.EthernetEnabled;

        public bool DHCPEnabled => Command.DHCPEnabled;

        public IPv4Address IPAddress => Command.IPAddress;

        public IPv4Address NetworkMask => Command.NetworkMask;

        public IPv4Address GatewayAddress => Command.GatewayAddress;

        public LinkOptionType LinkOption => Command.LinkOption;

        public Model.Property.ModbusSettings ModbusSettings => Command.ModbusSettings;

        public Model.Property.EIPPCCCSettings EIPSettings => Command.EIPSettings;

        public int ControllersFID => Command.ControllersFID;

        public bool ProfinetEnabled => Command.ProfinetEnabled;
        public string ProfinetDeviceName => Command.ProfinetDeviceName;
        public ushort ActuationCode => Command.ActuationCode;
        public int NetworkTimeoutMilliseconds => Command.NetworkTimeoutMilliseconds;
        public bool NetworkTimeoutEnabled => Command.NetworkTimeoutEnabled;
        public bool QuickSetIPFlag => Command.QuickSetIPFlag;
        public bool CveEnabled => Command.CveEnabled;
        public bool LveEnabled => Command.LveEnabled;
        public bool ddEnabled => Command.ddEnabled;

        /// <summary>
        /// Does everything the first ApplyToEthernetSettings does, then adds the actuation code,
        /// the network timeout and the extra Ethernet flags; ControllersFID and the Profinet values
        /// are not copied.
        /// </summary>
        public void ApplyToEthernetSettings(Model.Property.Owner ethernetProperties)
        {
            ReadNetworkSettingsService2 service = this;

            ethernetProperties.EthernetSettings.IPAddress.Copy(service.IPAddress);
            ethernetProperties.EthernetSettings.SubnetMask.Copy(service.NetworkMask);
            ethernetProperties.EthernetSettings.GatewayAddress.Copy(service.GatewayAddress);
            ethernetProperties.EthernetSettings.LinkOption = service.LinkOption;

            ethernetProperties.ModbusSettings.SwapCharacterBytes = service.ModbusSettings.SwapCharacterBytes;
            ethernetProperties.ModbusSettings.NumericalFormat32Bit = service.ModbusSettings.NumericalFormat32Bit;

            ethernetProperties.EIPPCCCSettings.SwapCharacterBytes = service.EIPSettings.SwapCharacterBytes;
            ethernetProperties.EIPPCCCSettings.NumericalFormat32Bit = service.EIPSettings.NumericalFormat32Bit;
            ethernetProperties.EIPPCCCSettings.StringLengthType = service.EIPSettings.StringLengthType;

            ethernetProperties.EthernetSettings.EthernetEnabled = service.EthernetEnabled;
            ethernetProperties.ActuationCode.Value = service.ActuationCode;
            ethernetProperties.NetworkTimeout.Enabled = service.NetworkTimeoutEnabled;
            // The timeout arrives in milliseconds and is stored as a TimeSpan, so 5000 becomes 5
            // seconds.
            ethernetProperties.NetworkTimeout.Value = System.TimeSpan.FromMilliseconds(service.NetworkTimeoutMilliseconds);
            ethernetProperties.EthernetSettings.QuickSetIPFlag = service.QuickSetIPFlag;
            ethernetProperties.EthernetSettings.CveEnabled = service.CveEnabled;
            ethernetProperties.EthernetSettings.LveEnabled = service.LveEnabled;
            ethernetProperties.EthernetSettings.ddEnabled = service.ddEnabled;
        }
    }
}
