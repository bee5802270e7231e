using CALVAVO.GaldeNo;
using CALVAVO.Networking;
using CALVAVO.Networking2;
using CALVAVO.Model.Property;
using CALVAVO.Device;
using CALVAVO.Common;

namespace CALVAVO.Model.Services
{
    /// <summary>
    /// Interface for the write network settings service series.
    /// <remarks>
    /// There are two classes that implement this interace one for WRN, and WRN2 versions of commands.
    /// </remarks>
    /// </summary>
    public interface IWriteNetworkSettingsService
    {
        bool EthernetEnabled { get; set; }
        bool DHCPEnabled { get; set; }
        LinkOptionType LinkOption { get; set; }

        /// <summary>
        /// The addresses and protocol settings have getters only; callers change the returned
        /// objects in place, and those objects are the ones the command holds.
        /// </summary>
        IPv4Address IPAddress { get; }
        IPv4Address NetworkMask { get; }
        IPv4Address GatewayAddress { get; }

        ModbusSettings ModbusSettings { get; }
        EIPPCCCSettings EIPSettings { get; }
    }

    /// <summary>
    /// Writes the controller network settings to the controller.
    /// </summary>
    public class WriteNetworkSettingsService : SingleCommandService<CommandWRN>, IWriteNetworkSettingsService
    {
        /// <summary>
        /// Every property passes straight through to the WRN command, so values set here are the
        /// ones sent.
        /// </summary>
        public WriteNetworkSettingsService() : base(ServiceType.NETWORK_SETTINGS_WRITE) { }

        /// <summary>
        /// Access to the Ethernet enabled flag in the WRN command.
        /// </summary>
        public bool EthernetEnabled
        {
            get { return Command.EthernetEnabled; }
            set { Command.EthernetEnabled = value; }
        }

        /// <summary>
        /// Access to the DHCP enabled flag in the WRN command.
        /// </summary>
        public bool DHCPEnabled
        {
            get { return Command.DHCPEnabled; }
            set { Command.DHCPEnabled = value; }
        }

        /// <summary>
        /// Access to the Link Option type is the WRN command.
        /// </summary>
        public LinkOptionType LinkOption
        {
            get { return Command.LinkOption; }
            set { Command.LinkOption = value; }
        }

        /// <summary>
        /// Access to the static IP address in the WRN command.
        /// </summary>
        public IPv4Address IPAddress
        {
            get { return Command.IPAddress; }
        }

        /// <summary>
        /// Access to the static network mask in the WRN command.
        /// </summary>
        public IPv4Address NetworkMask
        {
            get { return Command.NetworkMask; }
        }

        /// <summary>
        /// Access to the static gateway address in the WRN command.
        /// </summary>
        public IPv4Address GatewayAddress
        {
            get { return Command.GatewayAddress; }
        }

        /// <summary>
        /// Access to the Modbus struct settings.
        /// </summary>
        public ModbusSettings ModbusSettings
        {
            get { return Command.ModbusSettings; }
        }



        /// <summary>
        /// Access to the EIP/PCCC settings.
        /// </summary>
        public EIPPCCCSettings EIPSettings
        {
            get { return Command.EIPSettings; }
        }
    }

    /// <summary>
    /// Writes the controller network settings to the controller.
    /// </summary>
    public class WriteNetworkSettingsService2 : SingleCommandService<CommandWRN2>, IWriteNetworkSettingsService
    {
        /// <summary>
        /// Same service type as WriteNetworkSettingsService, so both report identically; only the
        /// command format differs.
        /// </summary>
        public WriteNetworkSettingsService2() : base(ServiceType.NETWORK_SETTINGS_WRITE) { }

        /// <summary>
        /// Access to the Ethernet enabled flag in the WRN2 command.
        /// </summary>
        public bool EthernetEnabled
        {
            get { return Command.EthernetEnabled; }
            set { Command.EthernetEnabled = value; }
        }

        /// <summary>
        /// Access to the DHCP enabled flag in the WRN2 command.
        /// </summary>
        public bool DHCPEnabled
        {
            get { return Command.DHCPEnabled; }
            set { Command.DHCPEnabled = value; }
        }

        /// <summary>
        /// Access to the Link Option type is the WRN2 command.
        /// </summary>
        public LinkOptionType LinkOption
        {
            get { return Command.LinkOption; }
            set { Command.LinkOption = value; }
        }

        /// <summary>
        /// Access to the static IP address in the WRN2 command.
        /// </summary>
        public IPv4Address IPAddress
        {
            get { return Command.IPAddress; }
        }

        /// <summary>
        /// Access to the static network mask in the WRN2 command.
        /// </summary>
        public IPv4Address NetworkMask
        {
            get { return Command.NetworkMask; }
        }

        /// <summary>
        /// Access to the static gateway address in the WRN2 command.
        /// </summary>
        public IPv4Address GatewayAddress
        {
            get { return Command.GatewayAddress; }
        }

        /// <summary>
        /// Access to the Modbus struct settings.
        /// </summary>
        public ModbusSettings ModbusSettings
        {
            get { return Command.ModbusSettings; }
        }



        /// <summary>
        /// Access to the EIP/PCCC settings.
        /// </summary>
        public EIPPCCCSettings EIPSettings
        {
            get { return Command.EIPSettings; }
        }


        /// <summary>
        /// Access to the new actuation code property (for WRN2).
        /// </summary>
        public ushort ActuationCode
        {
            // The members from here down exist only in WRN2, so they are reachable only through
            // this concrete class, not through the interface.
            get { return Command.ActuationCode; }
            set { Command.ActuationCode = value; }
        }

        /// <summary>
        /// Access to the new network timeout milliseconds property (for WRN2).
        /// </summary>
        public ushort NetworkTimeoutMilliseconds
        {
            get { return Command.NetworkTimeoutMilliseconds; }
            set { Command.NetworkTimeoutMilliseconds = value; }
        }

        /// <summary>
        /// Access to the new network timeout enabled flag (for WRN2).
        /// </summary>
        public bool NetworkTimeoutEnabled
        {
            get { return Command.NetworkTimeoutEnabled; }
            set { Command.NetworkTimeoutEnabled = value; }
        }

        /// <summary>
        /// Access to the new quick set IP flag (for WRN2).
        /// </summary>
        public bool QuickSetIPFlag
        {
            get { return Command.QuickSetIPFlag; }
            set { Command.QuickSetIPFlag = value; }
        }

        /// <summary>
        /// Access to the IO Scanner CVE Enabled flag (for WRN2).
        /// </summary>
        public bool CveEnabled
        {
            get { return Command.CveEnabled; }
            set { Command.CveEnabled = value; }
        }

        /// <summary>
        /// Access to the IO Scanner LVE Enabled flag (for WRN2).
        /// </summary>
        public bool LveEnabled
        {
            get { return Command.LveEnabled; }
            set { Command.LveEnabled = value; }
        }
    }
}
