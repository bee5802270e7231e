/*
 * Holds what discovery reports about one safety controller as bindable properties, along with an
 * integer connection state that feeds LED flashing. UpdateFromDiscoveryReplyPacket copies the
 * reply's discover info, turning enums and flags into display strings, and then derives a
 * connectable state from a prioritised PCI connection state. SetConnectionState decides whether
 * that derived state is applied, using LockConnectionState together with the root view model's
 * current device and whether a network connection is in progress. A locked entry is forced to
 * Unavailable when it is constructed.
 */
using System;
using CALVAVO.GaldeNo;
using CALVAVO.Language;
using CALVAVO.Model;

namespace CALVAVO.ViewModel.Discovery
{
    public class ControllerInformation : ViewModelBase
    {
        #region Fields
        private string _name;
        private ConnectionStatus _status;
        private ConnectionType _connection;
        private string _IPAddress;
        private string _MACAddress;
        private string _firmwareVersion;
        private string _subnetMask;
        private string _gateway;
        private string _reason;
        private bool _isFault;
        private string _model = "";
        private string _faultCode = "";
        private string _fieldBus = "";
        private string _scState = "";
        private string _cState = "";
        private bool _isManual;
        /// <summary>
        /// Setting this through ConnectionState also refreshes IsLedFlashEnable; writing the field
        /// directly does not. SetConnectionState stores either a cast ConnectionStatus or the fixed
        /// value 2.
        /// </summary>
        public int _connectionState = 0;
        private bool _factoryDefault;
        private ushort _numPlcConnection;
        private string _pciConnectionStateStr = "";
        private PciConnectionState _pciConnectionState;
        private XM_STATE _xmStateValue;
        private string _xmStateStr = "";
        private string _pciIpAddress = "";
        private string _cfgName = "";
        private string _prjName = "";
        private string _cfgCrc = "";
        /// <summary>
        /// These start as "Enabled", and each discovery update replaces them with "Enabled" or
        /// "Disabled".
        /// </summary>
        private string _CVEenable = "Enabled";
        private string _LVEenable = "Enabled";
        private string _directDownloadEnable = "Enabled";
        private string _serialNum = "";
        private string _versionAB = "";
        private string _versionC = "";
        private string _versionD = "";
        private string _features = "";
        private string _clickSet;
        private ushort _mid;
        private ushort _fid;
        private ushort _cid;

        /// <summary>
        /// Set from the constructor's lockEntry. While true, requested states are ignored except in
        /// the cases SetConnectionState still lets through.
        /// </summary>
        public bool LockConnectionState = false;
        #endregion

        #region Properties
        public string Name
        {
            get { return _name; }
            set
            {

                Set(() => Name, ref _name, value);
            }
        }

        public ConnectionStatus Status
        {
            get { return _status; }
            set
            {
                Set(() => Status, ref _status, value);
            }
        }

        public ConnectionType Connection
        {
            get { return _connection; }
            set
            {
                Set(() => Connection, ref _connection, value);
            }
        }

        public string IPAddress
        {
            get { return _IPAddress; }
            set
            {
                Set(() => IPAddress, ref _IPAddress, value);
            }
        }

        public string MACAddress
        {
            get { return _MACAddress; }
            set
            {
                Set(() => MACAddress, ref _MACAddress, value);
            }
        }

        public string FirmwareVersion
        {
            get { return _firmwareVersion; }
            set
            {
                Set(() => FirmwareVersion, ref _firmwareVersion, value);
            }
        }

        public string SubnetMask
        {
            get { return _subnetMask; }
            set { Set(() => SubnetMask, ref _subnetMask, value); }
        }

        public string Gateway
        {
            get { return _gateway; }
            set { Set(() => Gateway, ref _gateway, value); }
        }

        public string Reason
        {
            get { return _reason; }
            set { Set(() => Reason, ref _reason, value); }
        }

        public bool IsFault
        {
            get { return _isFault; }
            set { Set(() => IsFault, ref _isFault, value); }
        }

        public bool IsManual
        {
            get { return _isManual; }
            set { Set(() => IsManual, ref _isManual, value); }
        }

        public bool IsLedFlashEnable
        {
            get
            {
                // True for any entry that is not manual. A manual entry needs connection state 1.
                return !IsManual || (IsManual && _connectionState == 1);
            }
        }

        public int ConnectionState
        {
            get => _connectionState;
            set
            {
                // The equality check keeps IsLedFlashEnable from being announced again when the
                // value has not changed.
                if (_connectionState != value)
                {

                    Set(() => ConnectionState, ref _connectionState, value);
                    RaisePropertyChanged(() => IsLedFlashEnable);
                }
            }
        }

        public string Model
        {
            get { return _model; }
            set
            {
                Set(() => Model, ref _model, value);
            }
        }

        public string FaultCode
        {
            get { return _faultCode; }
            set { Set(() => FaultCode, ref _faultCode, value); }
        }

        public string FieldBus
        {
            get { return _fieldBus; }
            set { Set(() => FieldBus, ref _fieldBus, value); }
        }
        public string ControllerState
        {
            get { return _scState; }
            set { Set(() => ControllerState, ref _scState, value); }
        }

        public bool FactoryDefault
        {
            get { return _factoryDefault; }
            set { Set(() => FactoryDefault, ref _factoryDefault, value); }
        }

        public string CommState
        {
            get { return _cState; }
            set { Set(() => CommState, ref _cState, value); }
        }

        public ushort NumPlcConnection
        {
            get { return _numPlcConnection; }
            set { Set(() => NumPlcConnection, ref _numPlcConnection, value); }
        }

        public PciConnectionState PciConnectionStateValue
        {
            get { return _pciConnectionState; }
            set { Set(() => PciConnectionStateValue, ref _pciConnectionState, value); }
        }

        public string PciConnectionStateStr
        {
            get { return _pciConnectionStateStr; }
            set { Set(() => PciConnectionStateStr, ref _pciConnectionStateStr, value); }
        }

        public XM_STATE XmStateValue
        {
            get { return _xmStateValue; }
            set { Set(() => XmStateValue, ref _xmStateValue, value); }
        }

        public string XmStateStr
        {
            get { return _xmStateStr; }
            set { Set(() => XmStateStr, ref _xmStateStr, value); }
        }

        public string PciIpAddress
        {
            get { return _pciIpAddress; }
            set { Set(() => PciIpAddress, ref _pciIpAddress, value); }
        }

        public string CfgName
        {
            get { return _cfgName; }
            set { Set(() => CfgName, ref _cfgName, value); }
        }

        public string PrjName
        {
            get { return _prjName; }
            set { Set(() => PrjName, ref _prjName, value); }
        }

        public string CfgCrc
        {
            get { return _cfgCrc; }
            set { Set(() => CfgCrc, ref _cfgCrc, value); }
        }

        public string CVEenable
        {
            get { return _CVEenable; }
            set { Set(() => CVEenable, ref _CVEenable, value); }
        }

        public string LVEenable
        {
            get { return _LVEenable; }
            set { Set(() => LVEenable, ref _LVEenable, value); }
        }

        public string DirectDownloadEnable
        {
            get { return _directDownloadEnable; }
            set { Set(() => DirectDownloadEnable, ref _directDownloadEnable, value); }
        }

        public string SerialNum
        {
            get { return _serialNum; }
            set { Set(() => SerialNum, ref _serialNum, value); }
        }

        public string VersionAB
        {
            get { return _versionAB; }
            set { Set(() => VersionAB, ref _versionAB, value); }
        }

        public string VersionC
        {
            get { return _versionC; }
            set { Set(() => VersionC, ref _versionC, value); }
        }

        public string VersionD
        {
            get { return _versionD; }
            set { Set(() => VersionD, ref _versionD, value); }
        }

        public string Features
        {
            get { return _features; }
            set { Set(() => Features, ref _features, value); }
        }

        public string ClickSet
        {
            get { return _clickSet; }
            set { Set(() => ClickSet, ref _clickSet, value); }
        }

        public ushort MID
        {
            get { return _mid; }
            set { Set(() => MID, ref _mid, value); }
        }
        public ushort FID
        {
            get { return _fid; }
            set { Set(() => FID, ref _fid, value); }
        }

        public ushort CID
        {
            get { return _cid; }
            set { Set(() => CID, ref _cid, value); }
        }
        #endregion

        /// <summary>
        /// Helper method to set connection state
        /// </summary>
        /// <param name="state"></param>
        public void SetConnectionState(ConnectionStatus state, bool forceChange = false)
        {
            // Checked first, so a forced change bypasses the lock and the device checks; the
            // constructor relies on this to reset a locked entry.
            if (forceChange)
            {
                this.ConnectionState = (int)state;
                return;
            }

            // With a device connected over a link that is not Ethernet, the state becomes 2
            // regardless of the lock or the requested state.
            if (RootVM.DeviceVM.Device != null && !RootVM.DeviceVM.IsEthernetConnection())
            {
                ConnectionState = 2;
                return;
            }

            // A locked entry still takes the requested state while no device is connected and no
            // network connection is in progress. It stays frozen only while a device is connected
            // over Ethernet or a network connection is under way.
            if (RootVM.DeviceVM.Device == null && this.LockConnectionState && !RootVM.DeviceVM.NetworkConnectionInProgress)
            {
                this.ConnectionState = (int)state;
                return;
            }

            // Once the earlier cases have passed, an unlocked entry always takes the requested
            // state.
            if (!LockConnectionState)
            {
                this.ConnectionState = (int)state;
            }
        }

        /// <summary>
        /// Constructor, empty
        /// </summary>
        public ControllerInformation()
        {
        }

        /// <summary>
        /// Constructor with Discovery Reply Packet as argument
        /// </summary>
        /// <param name="drp"></param>
        public ControllerInformation(DiscoveryReplyPacket drp, bool lockEntry)
        {
            // This runs before LockConnectionState is assigned, so the update sees the default
            // false and applies its derived state. A locked entry is then forced to Unavailable
            // afterwards.
            this.UpdateFromDiscoveryReplyPacket(drp);

            this.LockConnectionState = lockEntry;
            if (this.LockConnectionState)
            {
                SetConnectionState(ConnectionStatus.Unavailable, true);
            }
        }

        /// <summary>
        /// Indexed by the PciConnectionState integer plus 2. The enum value must therefore lie from
        /// -2 to 5 to select one of these eight keys; for example, -2 selects the first key and 5
        /// the last.
        /// </summary>
        public static TextKey[] PciConnectionStateKeys = new TextKey[]
        {
            
            TextKey.Text_112,
            TextKey.Text_308_CONNECTION_DISABLED_IN_ENGINEERING,
            TextKey.Text_218_CONNECTED_TO_OTHER_ENGINEERING,
            TextKey.Text_14_AVAILABLE,
            TextKey.Text_134_CONNECTED,
            TextKey.Text_268_ERR_RUNNING_5MIN,
            TextKey.Text_272_ERR_CREATE_CONNECTION,
            TextKey.Text_368_UPLOAD
        };

        public void UpdateFromDiscoveryReplyPacket(DiscoveryReplyPacket drp, bool noCheck = true)
        {
            // Each call overwrites every property below from the packet's discover info.
            MACAddress = drp.ContDiscoverInfo.macAddress.Text;
            Name = drp.ContDiscoverInfo.deviceName;
            IPAddress = drp.ContDiscoverInfo.ipAddress.Text;
            SubnetMask = drp.ContDiscoverInfo.subNetMask.Text;
            Gateway = drp.ContDiscoverInfo.gateWay.Text;
            // Enum.GetName returns null for a raw value that is not a defined member. Model,
            // ControllerState, FieldBus, CommState and XmStateStr can therefore end up null.
            Model = Enum.GetName(typeof(SafetyControllerModel), drp.ContDiscoverInfo.model);
            FirmwareVersion = drp.ContDiscoverInfo.firmwareVerC;

            // Status uses the raw PCI state, while the connectable state further down uses the
            // prioritised one. An entry with both CVE and LVE disabled can therefore show
            // Available here yet be set Unavailable.
            Status = TranslatePciConnectionStateToDiscoveryStatus(drp.ContDiscoverInfo.pciConnectState);

            ControllerState = Enum.GetName(typeof(SafetyControllerState), drp.ContDiscoverInfo.safetyControllerState);
            ControllerStateValue = drp.ContDiscoverInfo.safetyControllerState;


            FaultCode = drp.ContDiscoverInfo.faultCode;
            FieldBus = Enum.GetName(typeof(IeProtocol), drp.ContDiscoverInfo.ieProtocol);
            FactoryDefault = drp.ContDiscoverInfo.factoryDefault;
            CommState = Enum.GetName(typeof(CommunicationStatus), drp.ContDiscoverInfo.commState);

            NumPlcConnection = drp.ContDiscoverInfo.numPciConnecions;
            PciConnectionStateValue = GetPriorityPciState(drp.ContDiscoverInfo);
            // Looked up in the root view model's current language at update time. The text follows
            // a language change only after the next packet arrives.
            PciConnectionStateStr = (string)Translations.Current[this.RootVM.CurrentLanguage][PciConnectionStateKeys[(int)PciConnectionStateValue + 2]];
            XmStateValue = drp.ContDiscoverInfo.xmState;
            XmStateStr = Enum.GetName(typeof(XM_STATE), XmStateValue);
            PciIpAddress = drp.ContDiscoverInfo.pciConnectedIP.Text;
            CfgName = drp.ContDiscoverInfo.cfgName;
            PrjName = drp.ContDiscoverInfo.prjName;
            CfgCrc = drp.ContDiscoverInfo.cfgCrc;
            CVEenable = drp.ContDiscoverInfo.cveEnable ? "Enabled" : "Disabled";
            LVEenable = drp.ContDiscoverInfo.lveEnable ? "Enabled" : "Disabled";
            DirectDownloadEnable = drp.ContDiscoverInfo.directDownloadEnable ? "Enabled" : "Disabled";
            SerialNum = drp.ContDiscoverInfo.serialNum;
            VersionAB = drp.ContDiscoverInfo.firmwareVerAB;
            VersionC = drp.ContDiscoverInfo.firmwareVerC;
            // A version part whose digits are all zeros, such as "000" or "0.0", is shown as
            // empty; "010" is kept.
            VersionD = IsVersionDigitAllZeros(drp.ContDiscoverInfo.firmwareVerD) ? string.Empty : drp.ContDiscoverInfo.firmwareVerD;
            Features = drp.ContDiscoverInfo.features;
            ClickSet = drp.ContDiscoverInfo.clickSet ? "Enabled" : "Disabled";
            MID = drp.ContDiscoverInfo.MID;
            FID = drp.ContDiscoverInfo.FID;
            CID = drp.ContDiscoverInfo.CID;


            // Must run after PciConnectionStateValue has been assigned above, because that is the
            // value it switches on.
            UpdateConnectableButtonState();
        }

        private bool IsVersionDigitAllZeros(string version)
        {
            // Characters that are not digits are skipped, so separators never count as nonzero,
            // and an empty string returns true.
            foreach (var item in version)
            {
                if (char.IsDigit(item) && !'0'.Equals(item))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Raw controller state kept next to the ControllerState name. It is a plain auto-property,
        /// so assigning it raises no change notification.
        /// </summary>
        public SafetyControllerState ControllerStateValue { get; set; }

        private PciConnectionState GetPriorityPciState(ControllerDiscoverInfo contDiscoverInfo)
        {
            // With both CVE and LVE disabled, Not_Found replaces whatever the controller reports,
            // and UpdateConnectableButtonState then maps it to Unavailable.
            if (!contDiscoverInfo.cveEnable && !contDiscoverInfo.lveEnable)
            {
                return PciConnectionState.Not_Found;
            }

            return contDiscoverInfo.pciConnectState;
        }

        private void UpdateConnectableButtonState()
        {
            // Only Network_Access_Off and Available make the entry connectable, and the six states
            // listed next make it unavailable. Any other state leaves the current connection state
            // untouched, and every change still passes through the lock rules in
            // SetConnectionState.
            switch (PciConnectionStateValue)
            {
                case PciConnectionState.Network_Access_Off:
                case PciConnectionState.Available:
                    SetConnectionState(ConnectionStatus.Available);
                    break;
                case PciConnectionState.USB:
                case PciConnectionState.DisabledInEngineering:
                case PciConnectionState.Network:
                case PciConnectionState.Rebooting:
                case PciConnectionState.Not_Found:
                case PciConnectionState.ReleasePciFail:
                    SetConnectionState(ConnectionStatus.Unavailable);
                    break;
                default:
                    break;
            }
        }

        private ConnectionStatus TranslatePciConnectionStateToDiscoveryStatus(PciConnectionState connectionState)
        {
            // This mapping is coarser than the connectable one: USB and DisabledInEngineering
            // count as Available here, and only these four states report Unavailable.
            switch (connectionState)
            {
                case PciConnectionState.Network:
                case PciConnectionState.Rebooting:
                case PciConnectionState.Not_Found:
                case PciConnectionState.ReleasePciFail:
                    return ConnectionStatus.Unavailable;

                default:
                    return ConnectionStatus.Available;
            }
        }

        private TCPStreamType _TCPStreamTypeValue;
        public TCPStreamType TCPStreamTypeValue
        {
            get { return _TCPStreamTypeValue; }
            set { Set<TCPStreamType>(() => TCPStreamTypeValue, ref _TCPStreamTypeValue, value); }
        }

        private bool _ErrorIP;
        public bool ErrorIP
        {
            get { return _ErrorIP; }
            set { Set(() => ErrorIP, ref _ErrorIP, value); }
        }
    }
}
