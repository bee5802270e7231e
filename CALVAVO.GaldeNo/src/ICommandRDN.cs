using CALVAVO.Networking;
using CALVAVO.Networking2;

namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// Network settings read by RDN (protocol below 8) or RDN2.
    /// </summary>
    public interface ICommandRDN
    {
        bool EthernetEnabled { get; }

        bool DHCPEnabled { get; }

        IPv4Address IPAddress { get; }

        IPv4Address NetworkMask { get; }

        IPv4Address GatewayAddress { get; }

        LinkOptionType LinkOption { get; }

        bool QuickSetIPFlag { get; }
    }
}
