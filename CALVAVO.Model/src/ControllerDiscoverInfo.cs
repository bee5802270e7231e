using CALVAVO.Networking2;

namespace CALVAVO.Model
{
    /// <summary>
    /// What a controller reports about itself in its discovery reply. The fields are filled from
    /// the reply's text fields; the defaults stand for a field the reply left out.
    /// </summary>
    public class ControllerDiscoverInfo
    {
        public string cmd = string.Empty;
        public uint ctag;
        /// <summary>
        /// No default is set, so this stays null until it is filled; Clone keeps a null as null.
        /// </summary>
        public MACAddress macAddress;
        /// <summary>
        /// The address objects are created up front because Clone copies into them with Copy.
        /// Setting one of them to null makes Clone throw.
        /// </summary>
        public IPv4Address ipAddress = new IPv4Address();
        public IPv4Address subNetMask = new IPv4Address();
        public IPv4Address gateWay = new IPv4Address();
        public string deviceName = string.Empty;
        public SafetyControllerModel model = SafetyControllerModel.NO_MODULE_TYPE;
        public string serialNum = string.Empty;
        public string firmwareVerAB = string.Empty;
        public string firmwareVerC = string.Empty;
        public string firmwareVerD = string.Empty;
        public string features = string.Empty;
        public bool clickSet;
        public ushort MID;
        public ushort FID;
        public ushort CID;
        public string cfgName = string.Empty;
        public string prjName = string.Empty;
        public string cfgCrc = string.Empty;
        public bool cveEnable;
        public bool lveEnable;
        public bool directDownloadEnable;
        public SafetyControllerState safetyControllerState;
        public string faultCode = string.Empty;
        public IeProtocol ieProtocol = IeProtocol.Disabled;
        public bool factoryDefault;
        public CommunicationStatus commState;
        public PciConnectionState pciConnectState = PciConnectionState.Available;
        public ushort numPciConnecions;
        public IPv4Address pciConnectedIP = new IPv4Address();
        public XM_STATE xmState = XM_STATE.No_Info;

        /// <summary>
        /// Copies every field of other into this instance. The addresses are copied by value, so
        /// the two instances share no address objects.
        /// </summary>
        public void Clone(ControllerDiscoverInfo other)
        {
            // Strings and enums are assigned directly; only the MAC and IP addresses get their own
            // objects.
            cmd = other.cmd;
            ctag = other.ctag;
            // A new MACAddress is built from the bytes so that the two instances do not share one
            // object.
            macAddress = other.macAddress == null ? null : new MACAddress(other.macAddress.AddressBytes);
            ipAddress.Copy(other.ipAddress);
            subNetMask.Copy(other.subNetMask);
            gateWay.Copy(other.gateWay);
            deviceName = other.deviceName;
            model = other.model;
            serialNum = other.serialNum;
            firmwareVerAB = other.firmwareVerAB;
            firmwareVerC = other.firmwareVerC;
            firmwareVerD = other.firmwareVerD;
            features = other.features;
            clickSet = other.clickSet;
            MID = other.MID;
            FID = other.FID;
            CID = other.CID;
            cfgName = other.cfgName;
            prjName = other.prjName;
            cfgCrc = other.cfgCrc;
            cveEnable = other.cveEnable;
            lveEnable = other.lveEnable;
            directDownloadEnable = other.directDownloadEnable;
            safetyControllerState = other.safetyControllerState;
            faultCode = other.faultCode;
            ieProtocol = other.ieProtocol;
            factoryDefault = other.factoryDefault;
            commState = other.commState;
            pciConnectState = other.pciConnectState;
            numPciConnecions = other.numPciConnecions;
            pciConnectedIP.Copy(other.pciConnectedIP);
            xmState = other.xmState;
        }
    }
}
