using System.Configuration;
using System.Net;

namespace CALVAVO.Services
{
    /// <summary>
    /// Fixed port numbers shared with the controller; both sides must use the same values.
    /// </summary>
    public class ServicePortAssignments
    {
        public static readonly int SensorDiscoveryDefaultPortNum = 63754;
        /// <summary>
        /// Where discovery requests are sent: the limited broadcast address, unless the application
        /// setting SensorDiscoveryBroadcastAddress names another one (127.0.0.1 reaches a controller
        /// on this machine). Set it before the discovery service is created.
        /// </summary>
        public static IPAddress SensorDiscoveryBroadcastAddress = IPAddress.Parse(ConfigurationManager.AppSettings["SensorDiscoveryBroadcastAddress"] ?? "255.255.255.255");
        /// <summary>
        /// Send ports are tried in order; the final 0 lets the OS choose any free port.
        /// </summary>
        public static readonly int[] SensorDiscoverySendPortTryList = { 63754, 63755, 63756, 63757, 63758, 63759, 0 };

        public static readonly int AdminCommandChannel      = 38510;
        public static readonly int GUICommandChannel        = 38511;
        public static readonly int MaintenanceChannel       = 38512;
        public static readonly int SystemLogChannel         = 38513;
        public static readonly int LiveDeviceStatusChannel  = 38514;
        public static readonly int InspectionLogChannel     = 38515;
        public static readonly int ChangeSetSynchChannel    = 38516;
        public static readonly int BackgroundInspectionChannel = 38517;
        public static readonly int LiveInspectionChannel = 38518;
        public static readonly int DiscoveryRedirectChannel = 38524;
        public static readonly int SoftwareScopeChannel = 38525;
        public static readonly int IEDiagnosticsChannel = 38526;
        public static readonly int MemoryMonitorChannel = 38527;
    }
}
