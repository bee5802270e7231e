/*
 * Holds the type, port and endpoint of a serial or Ethernet link, and judges it connected from the
 * first two.
 */
using System;

namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// Stores connection information over Serial/Ethernet
    /// </summary>
    public class ConnectionInfo
    {
        public ClientType ConnectionType { get; set; }
        public String PortID { get; set; }
        public String EndPointID { get; set; }
        /// <summary>
        /// True when a connection type is set or PortID is non-empty; EndPointID plays no part.
        /// </summary>
        public Boolean IsConnected => ConnectionType != ClientType.NotSet || !string.IsNullOrEmpty(PortID);
    }
}
