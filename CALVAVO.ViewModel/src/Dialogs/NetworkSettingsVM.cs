/*
 * Edits a project's Ethernet settings in a dialog: IP address, subnet mask and gateway with live
 * validation, speed/duplex, quick-set flag, controller name, actuation code, network timeout,
 * CVE/LVE flags and the Modbus and EIP/PCCC advanced options. InitUIFromProperties and
 * ResetAdvancedSettings copy values from the project into the view model at construction, on every
 * ProjectUpdated event and after an import from the device. SaveToProject writes the values back
 * as a copied property set. OK saves and closes, Send saves and then sends to the connected
 * device, and Import pulls settings from the device and reloads the fields. The import and send
 * checks recompute a feature ID from the CVE/LVE state and compare it with the device's maximum
 * format ID, updating warning flags as side effects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Messages = CALVAVO.ViewModel.Messages;

using CALVAVO.Language;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs
{
    public class NetworkSettingsVM : DialogBase
    {
        private Model.Project _project;

        /// <summary>
        /// True while fields are being loaded from the project, so the CVE/LVE setters do not
        /// record those loads as user changes.
        /// </summary>
        private bool _settingComingFromController = false;

        /// <summary>
        /// Whether settings have been received from the device. It is copied from the device at
        /// construction, set by every import and read by ShowRecvWarning.
        /// </summary>
        private bool _receiveDone;

        /// <summary>
        /// Result of the most recent CanImportNetwork check; changing it refreshes ShowRecvWarning.
        /// </summary>
        private bool _LastCanImportNetwork;

        private bool _enableNetworkInterface;
        private bool _EnableSettings;
        /// <summary>
        /// Each address editor is a separate view model whose IPAddress change notification drives
        /// the validation handlers attached in the constructor.
        /// </summary>
        private readonly NetworkSettingsIPAddressVM _ipAddress = new NetworkSettingsIPAddressVM();
        private readonly NetworkSettingsIPAddressVM _subnetMask = new NetworkSettingsIPAddressVM();
        private readonly NetworkSettingsIPAddressVM _gateway = new NetworkSettingsIPAddressVM();
        private Networking.LinkOptionType _selectedSpeedDuplex;
        private string _ActuationCodeText;
        private bool _ActuationCodeEnabled ;
        private bool _NetworkTimeoutEnabled ;
        private bool _NetworkTimeoutControlEnabled ;
        private bool _isAdvanced;
        private bool _modbusSwapBytes;
        private Model.NumericalFormat32Bit _modbusFormat;
        private bool _eipSwapBytes;
        private Model.NumericalFormat32Bit _eipFormat;
        private Model.StringLengthType _eipStringLen;

        private bool _ipError = false;
        private bool _snError = false;
        private bool _gwError = false;
        private bool _enableSubnetMaskControl = true;
        /// <summary>
        /// Set only when the user turns CveEnable/LveEnable from off to on, and cleared on
        /// on-to-off; OnSendNetwork consumes them to arm trackCveLveEnabling.
        /// </summary>
        private bool _CveEnabling;
        private bool _LveEnabling;

        public NetworkSettingsVM(Model.Project project)
        {
            _project = project;
            // Fields are loaded before the change handlers below are attached, so loading runs no
            // validation and the three error flags start false.
            InitUIFromProperties();
            ResetAdvancedSettings(_project.EthernetProperties.ModbusSettings, _project.EthernetProperties.EIPPCCCSettings);

            // The mask affects whether the IP address and gateway are valid, so a mask change
            // re-checks all three. An IP change re-checks IP and gateway, and a gateway change
            // re-checks only the gateway.
            SubnetMask.PropertyChanged += delegate(object s, System.ComponentModel.PropertyChangedEventArgs e)
            {
                if (e.PropertyName == "IPAddress")
                {
                    SubnetError = !Networking2.IPv4Address.IsSubNetMaskValid(SubnetMask.IPAddress);
                    IPError = !Networking2.IPv4Address.IsIPAddressValid(IPAddress.IPAddress, SubnetMask.IPAddress);
                    GatewayError = !Networking2.IPv4Address.IsGateAddressValid(Gateway.IPAddress, SubnetMask.IPAddress, IPAddress.IPAddress);
                }
            };
            IPAddress.PropertyChanged += delegate(object s, System.ComponentModel.PropertyChangedEventArgs e)
            {
                if (e.PropertyName == "IPAddress")
                {
                    IPError = !Networking2.IPv4Address.IsIPAddressValid(IPAddress.IPAddress, SubnetMask.IPAddress);
                    GatewayError = !Networking2.IPv4Address.IsGateAddressValid(Gateway.IPAddress, SubnetMask.IPAddress, IPAddress.IPAddress);
                }
            };
            Gateway.PropertyChanged += delegate(object s, System.ComponentModel.PropertyChangedEventArgs e)
            {
                if (e.PropertyName == "IPAddress")
                {
                    GatewayError = !Networking2.IPv4Address.IsGateAddressValid(Gateway.IPAddress, SubnetMask.IPAddress, IPAddress.IPAddress);
                }
            };

            // Unsubscribed in OnRequestClose, so the dialog stops reloading from the project once
            // it closes.
            _project.ProjectUpdated += project_ProjectUpdated;

            RequestClose += new EventHandler(OnRequestClose);
            // Without a device, _receiveDone keeps its default false.
            if (RootVM.DeviceVM.Device != null)
            {

                _receiveDone = RootVM.DeviceVM.Device.ReceiveNetworkDone;
            }
        }

        private void OnRequestClose(object sender, EventArgs e)
        {
            _project.ProjectUpdated -= project_ProjectUpdated;
        }

        void project_ProjectUpdated(object sender, Common.ChangesCompletedEventArgs e)
        {
            InitUIFromProperties();
            ResetAdvancedSettings(_project.EthernetProperties.ModbusSettings,
                                  _project.EthernetProperties.EIPPCCCSettings);
        }

        private void InitUIFromProperties()
        {
            // Marks the following assignments as loads, not user edits, for the CVE/LVE setters.
            _settingComingFromController = true;
            // Under EtherCAT the interface is shown enabled, whatever the project's
            // EthernetEnabled value is.
            EnableNetworkInterface = (IsEthercat ||
                                      _project.EthernetProperties.EthernetSettings.EthernetEnabled);
            IPAddress.IPAddress = _project.EthernetProperties.EthernetSettings.IPAddress;
            SubnetMask.IPAddress = _project.EthernetProperties.EthernetSettings.SubnetMask;
            Gateway.IPAddress = _project.EthernetProperties.EthernetSettings.GatewayAddress;
            // Goes through the setter, which forces false when ShowQuickSetIPFlag is false.
            QuickSetIPFlag = _project.EthernetProperties.EthernetSettings.QuickSetIPFlag;
            CveEnable = _project.EthernetProperties.EthernetSettings.CveEnabled;
            LveEnable = _project.EthernetProperties.EthernetSettings.LveEnabled;
            ControllerName = _project.EthernetProperties.EthernetSettings.ControllerName;
            SelectedSpeedDuplex = _project.EthernetProperties.EthernetSettings.LinkOption;
            // D5 pads to five digits, e.g. an actuation code of 42 is shown as "00042".
            ActuationCodeText = _project.EthernetProperties.ActuationCode.Value.ToString("D5");
            // The actuation code is editable only if some virtual non-safety input requires it;
            // the timeout control is enabled only if any virtual non-safety input exists.
            ActuationCodeEnabled = _project.VirtualNonSafetyInputs.Any(vnsi => vnsi.RequiresActuationCode);
            NetworkTimeoutEnabled = _project.EthernetProperties.NetworkTimeout.Enabled;
            NetworkTimeoutControlEnabled = _project.VirtualNonSafetyInputs.Any();
            _settingComingFromController = false;
        }

        /// <summary>
        /// Loads only the Modbus and EIP/PCCC options from the given settings, replacing any
        /// unsaved edits in those fields.
        /// </summary>
        public void ResetAdvancedSettings(Model.Property.ModbusSettings modbusSettings, Model.Property.EIPPCCCSettings eippcccSettings)
        {
            ModbusSwapBytes = modbusSettings.SwapCharacterBytes;
            ModbusFormat = modbusSettings.NumericalFormat32Bit;

            EIPSwapBytes = eippcccSettings.SwapCharacterBytes;
            EIPStringLen = eippcccSettings.StringLengthType;
            EIPFormat = eippcccSettings.NumericalFormat32Bit;
        }

        public TextVM SelectedProtocolName
        {
            get
            {
                // The base protocol view model check comes first and supplies its own name.
                // Profinet and EtherCAT are matched by identity, and any other selection returns
                // null.
                if (RootVM.IE.SelectedProtocol is IndustrialEthernet.IndustrialEthernetBaseVM)
                {
                    return (RootVM.IE.SelectedProtocol as IndustrialEthernet.IndustrialEthernetBaseVM).Name;
                }
                else if (RootVM.IE.SelectedProtocol == RootVM.IE.Profinet)
                {
                    return new KeyTextVM(TextKey.IndustrialEthernetProfinet);
                }
                else if (RootVM.IE.SelectedProtocol == RootVM.IE.Ethercat)
                {
                    return new KeyTextVM(TextKey.IndustrialEthernetEthercat);
                }
                else
                {
                    return null;
                }
            }
        }

        public bool IsModbus
        {
            // These protocol tests compare RootVM's selected protocol by reference.
            get { return (RootVM.IE.SelectedProtocol == RootVM.IE.Modbus); }
        }
        public bool IsProfinet
        {
            get { return (RootVM.IE.SelectedProtocol == RootVM.IE.Profinet); }
        }
        public bool IsEthercat
        {
            get { return (RootVM.IE.SelectedProtocol == RootVM.IE.Ethercat); }
        }

        /// <summary>
        /// True only when the last import check allowed an import and settings have not yet been
        /// received from the device.
        /// </summary>
        public bool ShowRecvWarning
        {
            get
            {
                if (!_LastCanImportNetwork)
                    return false;
                if (!_receiveDone)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Write-only; set by CanImportNetwork, and it raises ShowRecvWarning only when the value
        /// actually changes.
        /// </summary>
        public bool LastCanImportNetwork
        {
            set
            {
                if (_LastCanImportNetwork != value)
                {
                    _LastCanImportNetwork = value;
                    RaisePropertyChanged("ShowRecvWarning");
                }
            }
        }

        public bool EnableNetworkInterface
        {
            get { return _enableNetworkInterface; }
            set
            {
                if (_enableNetworkInterface != value)
                {
                    // EnableSettings depends on this value, so its change is raised too.
                    _enableNetworkInterface = value;
                    RaisePropertyChanged("EnableNetworkInterface");
                    RaisePropertyChanged("EnableSettings");
                }
            }
        }

        /// <summary>
        /// EtherCAT keeps the settings editable even when the interface is disabled.
        /// </summary>
        public bool EnableSettings
        {
            get
            {
                return _enableNetworkInterface ||
                       IsEthercat;
            }
        }

        /// <summary>
        /// Hidden for SC10, for Profinet and for projects without a display.
        /// </summary>
        public bool ShowQuickSetIPFlag
        {
            get
            {
                return (RootVM.IsSC10 == false) && (!IsProfinet) && _project.HasDisplay;

            }
        }

        private bool _quickSetIPFlag;

        public bool QuickSetIPFlag
        {
            get { return _quickSetIPFlag; }
            set
            {
                Set(() => QuickSetIPFlag, ref _quickSetIPFlag, value);
                // After the normal set, the stored value is cleared whenever the checkbox is
                // hidden, so SaveToProject writes false in those cases.
                if (!ShowQuickSetIPFlag)
                {
                    _quickSetIPFlag = false;
                }

            }
        }

        public bool EnableSubnetMaskControl
        {
            get { return _enableSubnetMaskControl; }
            set { Set(() => EnableSubnetMaskControl, ref _enableSubnetMaskControl, value); }
        }

        public NetworkSettingsIPAddressVM IPAddress
        {
            get { return _ipAddress; }
        }

        public NetworkSettingsIPAddressVM SubnetMask
        {
            get { return _subnetMask; }
        }

        public NetworkSettingsIPAddressVM Gateway
        {
            get { return _gateway; }
        }

        public Networking.LinkOptionType SelectedSpeedDuplex
        {
            get { return _selectedSpeedDuplex; }
            set
            {
                Set(() => SelectedSpeedDuplex, ref _selectedSpeedDuplex, value);
            }
        }

        public IEnumerable<Networking.LinkOptionType> SpeedDuplexOptions
        {
            // Offers every value of the LinkOptionType enum.
            get { return Enum.GetValues(typeof(Networking.LinkOptionType)).OfType<Networking.LinkOptionType>().AsEnumerable(); }
        }

        public string ActuationCodeText
        {
            get { return _ActuationCodeText; }
            set { Set(() => ActuationCodeText, ref _ActuationCodeText, value); }
        }

        public bool ActuationCodeEnabled
        {
            get { return _ActuationCodeEnabled; }
            set { Set(() => ActuationCodeEnabled, ref _ActuationCodeEnabled, value); }
        }

        public bool NetworkTimeoutEnabled
        {
            get { return _NetworkTimeoutEnabled; }
            set { Set(() => NetworkTimeoutEnabled, ref _NetworkTimeoutEnabled, value); }
        }

        public bool NetworkTimeoutControlEnabled
        {
            get { return _NetworkTimeoutControlEnabled; }
            set { Set(() => NetworkTimeoutControlEnabled, ref _NetworkTimeoutControlEnabled, value); }
        }

        public bool IsAdvanced
        {
            get { return _isAdvanced; }
            set { Set(() => IsAdvanced, ref _isAdvanced, value); }
        }

        public bool ModbusSwapBytes
        {
            get { return _modbusSwapBytes; }
            set { Set(() => ModbusSwapBytes, ref _modbusSwapBytes, value); }
        }

        public Model.NumericalFormat32Bit ModbusFormat
        {
            get { return _modbusFormat; }
            set { Set(() => ModbusFormat, ref _modbusFormat, value); }
        }

        public bool EIPSwapBytes
        {
            get { return _eipSwapBytes; }
            set { Set(() => EIPSwapBytes, ref _eipSwapBytes, value); }
        }

        public Model.NumericalFormat32Bit EIPFormat
        {
            get { return _eipFormat; }
            set { Set(() => EIPFormat, ref _eipFormat, value); }
        }

        public Model.StringLengthType EIPStringLen
        {
            get { return _eipStringLen; }
            set { Set(() => EIPStringLen, ref _eipStringLen, value); }
        }

        public bool IPError
        {
            get { return _ipError; }
            set { Set(() => IPError, ref _ipError, value); }
        }

        public bool SubnetError
        {
            get { return _snError; }
            set { Set(() => SubnetError, ref _snError, value); }
        }

        public bool GatewayError
        {
            get { return _gwError; }
            set { Set(() => GatewayError, ref _gwError, value); }
        }

        private bool _CveEnable = true;
        /// <summary>
        /// Armed by OnSendNetwork when the user turned CVE or LVE on before sending. The next
        /// import on a CVE/LVE-capable device consumes it and shows an error if both are off
        /// afterwards.
        /// </summary>
        public bool trackCveLveEnabling = false;

        public bool CveEnable
        {
            get { return _CveEnable; }
            set
            {
                // Records only user transitions: off to on sets _CveEnabling and on to off clears
                // it. Loads under _settingComingFromController change the value without touching
                // the flag. Any change refreshes the connection warning and the import/send
                // checks.
                if (value != _CveEnable)
                {
                    if (!_CveEnable && value && !_settingComingFromController)
                    {
                        _CveEnabling = true;
                    }
                    else if (_CveEnable && !value && !_settingComingFromController)
                    {
                        _CveEnabling = false;
                    }
                    Set(() => CveEnable, ref _CveEnable, value);
                    Notifying();
                }
            }
        }

        /// <summary>
        /// The two Can methods are called for their side effects on ShowCantImportWarning and
        /// LastCanImportNetwork; their results are discarded.
        /// </summary>
        private void Notifying()
        {
            RaisePropertyChanged("ShowNetworkConnectionWarning");
            CanImportNetwork();
            CanSendNetwork();
        }

        private bool _LveEnable = true;
        public bool LveEnable
        {
            get { return _LveEnable; }
            set
            {
                // Same transition tracking as CveEnable, using _LveEnabling.
                if (value != _LveEnable)
                {
                    if (!_LveEnable && value && !_settingComingFromController)
                    {
                        _LveEnabling = true;
                    }
                    else if (_LveEnable && !value && !_settingComingFromController)
                    {
                        _LveEnabling = false;
                    }
                    Set(() => LveEnable, ref _LveEnable, value);
                    Notifying();
                }
            }
        }

        public bool ShowNetworkConnectionWarning
        {
            // Shown when both CVE and LVE are off, the same state that makes RecalculateFID apply
            // the MasterId caps.
            get { return !this._LveEnable && !this._CveEnable; }
        }

        private bool _DirectDownloadEnable;

        public bool DirectDownloadEnable
        {
            get { return _DirectDownloadEnable; }
            set { Set(() => DirectDownloadEnable, ref _DirectDownloadEnable, value); }
        }

        private string _ControllerName;

        public string ControllerName
        {
            get { return _ControllerName; }
            set
            {
                // Names longer than MAX_CONTROLLER_NETWORK_NAME are ignored; the previous name
                // stays and no change is raised.
                if (_ControllerName != value && value.Length <= Model.Property.EthernetSettings.MAX_CONTROLLER_NETWORK_NAME)
                {
                    Set(() => ControllerName, ref _ControllerName, value);
                }
            }
        }

        private EditModeCommand _resetAdvancedSettingsCommand;
        public EditModeCommand ResetAdvancedSettingsCommand
        {
            get
            {
                if (_resetAdvancedSettingsCommand == null)
                {
                    // Enabled only while the network interface is enabled; running it reloads the
                    // advanced options from the project.
                    _resetAdvancedSettingsCommand = new EditModeCommand(MessengerInstance,
                                                                        OnResetAdvancedSettings,
                                                                        () => EnableNetworkInterface);
                }

                return _resetAdvancedSettingsCommand;
            }
        }

        public void OnResetAdvancedSettings()
        {
            ResetAdvancedSettings(_project.EthernetProperties.ModbusSettings,
                                  _project.EthernetProperties.EIPPCCCSettings);
        }

        private StandardCommand _importNetworkCommand;
        public StandardCommand ImportNetworkCommand
        {
            get
            {
                if (_importNetworkCommand == null)
                {
                    // CanImportNetwork is the CanExecute check, so each evaluation also updates
                    // the warning flags.
                    _importNetworkCommand = new StandardCommand(OnImportNetwork, CanImportNetwork);
                }
                return _importNetworkCommand;
            }
        }

        /// <summary>
        /// Runs the same import path as ImportNetworkCommand, without its CanExecute check.
        /// </summary>
        public void ExternalUpdateNetworkSettings()
        {
            OnImportNetwork();
        }

        private bool _ShowCantImportWarning;

        private void OnImportNetwork()
        {
            // Marks settings as received on both the view model and the device before importing,
            // so ShowRecvWarning turns off even if the import changes nothing.
            _receiveDone = true;
            var device = RootVM.DeviceVM.Device;
            if (device != null)
            {
                device.ReceiveNetworkDone = _receiveDone;
            }
            RaisePropertyChanged("ShowRecvWarning");
            RootVM.DeviceVM.ImportNetworkCommand.Execute(null);
            // Reloads all fields from the project after the import; the guard flag keeps the
            // CVE/LVE loads from re-arming the enabling flags.
            InitUIFromProperties();
            ResetAdvancedSettings(_project.EthernetProperties.ModbusSettings, _project.EthernetProperties.EIPPCCCSettings);
            if (device != null && device.CveLveSupported)
            {
                // The flag is cleared once read, so the message appears at most once per send, and
                // only if CVE and LVE are both off after the import.
                if (trackCveLveEnabling)
                {
                    trackCveLveEnabling = false;
                    if (!_CveEnable && !_LveEnable)
                    {
                        string text = GetTranslatedString(TextKey.XS26MessageNoCveLveEnabled);
                        string title = GetTranslatedString(TextKey.ShellMessageErrorCaption);

                        System.Windows.MessageBox.Show(text, title);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when there is no device. It also returns false when the recalculated
        /// feature ID exceeds the device's maximum format ID, and then sets ShowCantImportWarning.
        /// Otherwise it defers to the device import command and records the result in
        /// LastCanImportNetwork.
        /// </summary>
        private bool CanImportNetwork()
        {
            var device = RootVM.DeviceVM.Device;

            if (device == null)
            {
                LastCanImportNetwork = false;
                return false;
            }
            int fid = RecalculateFID();

            if (fid > device.ModelInfo.BaseModuleInformation.MaximumFormatID)
            {
                ShowCantImportWarning = true;
                LastCanImportNetwork = false;
                return false;
            }
            ShowCantImportWarning = false;
            bool value = RootVM.DeviceVM.ImportNetworkCommand.CanExecute(null);
            LastCanImportNetwork = value;
            return value;

        }


        private StandardCommand _sendNetworkCommand;
        public StandardCommand SendNetworkCommand
        {
            get
            {
                if (_sendNetworkCommand == null)
                {
                    _sendNetworkCommand = new StandardCommand(OnSendNetwork, CanSendNetwork);
                }
                else
                {
                    // Later reads re-run the check for its ShowCantImportWarning side effect.
                    CanSendNetwork();
                }

                return _sendNetworkCommand;
            }
        }

        private void OnSendNetwork()
        {
            var device = RootVM.DeviceVM.Device;
            if (device != null && device.CveLveSupported)
            {
                trackCveLveEnabling = false;
                // Arms the import warning only if the user turned CVE or LVE on since the last
                // send, and clears both enabling flags so a later send does not arm it again.
                if (_CveEnabling || _LveEnabling)
                {
                    trackCveLveEnabling = true;
                    _CveEnabling = false;
                    _LveEnabling = false;
                }
            }
            // The edits are written to the project before the device send command runs.
            SaveToProject();
            RootVM.DeviceVM.SendNetworkCommand.Execute(null);
        }

        private bool CanSendNetwork()
        {
            var device = RootVM.DeviceVM.Device;

            if (device == null)
                return false;
            int fid = RecalculateFID();
            if (fid > device.ModelInfo.BaseModuleInformation.MaximumFormatID)
            {
                ShowCantImportWarning = true; 
                return false;
            }
            ShowCantImportWarning = false;
            // Prefixing "0" lets empty text pass as 0, while a sign makes it fail, e.g. "-5"
            // becomes "0-5". Text too large for int also fails.
            if (IPError || SubnetError || GatewayError || !int.TryParse("0" + ActuationCodeText, out _))
                return false;
            return RootVM.DeviceVM.SendNetworkCommand.CanExecute(null);
        }

        public bool ShowCantImportWarning
        {
            get { return _ShowCantImportWarning; }
            set { Set(() => ShowCantImportWarning, ref _ShowCantImportWarning, value); }
        } 

        /// <summary>
        /// If either CVE or LVE is enabled, the result is 7. With both off and MasterId 2, the
        /// project's FeatureID is capped at 6 with EtherCAT added, else at 5 with an ISD input,
        /// else at 2; e.g. FeatureID 7 with neither gives 2. With both off and any other MasterId,
        /// FeatureID is used unchanged.
        /// </summary>
        private int RecalculateFID()
        {
            int fid = _project.FeatureID;
            if (!_CveEnable && !_LveEnable)
            {
                if (_project.MasterId == 2)
                {
                    if (_project.IsEthercatAdded)
                    {
                        fid = Math.Min(fid, 6);                       
                    }
                    else if (_project.HasISDInput ())
                    {
                        fid = Math.Min(fid, 5);                       
                    }
                    else
                    {
                        fid = Math.Min(fid, 2);                       
                    }
                }
            }
            else
            {
                fid = 7;
            }
            return fid;
        }

        private EditModeCommand _okCommand;
        public EditModeCommand OKCommand
        {
            get
            {
                if (_okCommand == null)
                {
                    _okCommand = new EditModeCommand(MessengerInstance,
                                                     OnOK,
                                                     CanOK);
                }
                return _okCommand;
            }
        }

        private bool CanOK()
        {
            // Same validation as the send check, but without the device or feature-ID conditions.
            return (!IPError && !SubnetError && !GatewayError && int.TryParse("0" + ActuationCodeText, out _));
        }

        private void SaveToProject()
        {
            // Keep a copy that can not be affected by the UI view model changing the source project
            Model.Property.Owner p = _project.EthernetProperties.CreateCopy();

            // EtherCAT forces EthernetEnabled on regardless of the checkbox.
            p.EthernetSettings.EthernetEnabled = IsEthercat || EnableNetworkInterface;
            p.EthernetSettings.IPAddress = IPAddress.IPAddress;
            p.EthernetSettings.SubnetMask = SubnetMask.IPAddress;
            p.EthernetSettings.GatewayAddress = Gateway.IPAddress;
            p.EthernetSettings.LinkOption = SelectedSpeedDuplex;
            p.EthernetSettings.QuickSetIPFlag = QuickSetIPFlag;
            p.ModbusSettings.SwapCharacterBytes = ModbusSwapBytes;
            p.ModbusSettings.NumericalFormat32Bit = ModbusFormat;
            p.EIPPCCCSettings.SwapCharacterBytes = EIPSwapBytes;
            p.EIPPCCCSettings.StringLengthType = EIPStringLen;
            p.EIPPCCCSettings.NumericalFormat32Bit = EIPFormat;
            // The "0" prefix lets empty text parse as 0, and the mask keeps the lowest 16 bits,
            // e.g. "70000" becomes 4464. OK and Send stay disabled for text that does not parse.
            p.ActuationCode.Value = (ushort)(int.Parse("0" + ActuationCodeText) & 0xFFFF);
            p.NetworkTimeout.Enabled = NetworkTimeoutEnabled;
            p.EthernetSettings.CveEnabled = CveEnable;
            p.EthernetSettings.LveEnabled = LveEnable;
            p.EthernetSettings.ControllerName = ControllerName;
            // The project receives the copied set, and when the model is confirmed, the confirmed
            // model is given the same set.
            _project.UpdateEthernetProperties(p);

            if (RootVM.ModelConfirmed != null)
            {
                if (RootVM.ModelConfirmed.IsConfirmed)
                {
                    RootVM.ModelConfirmed.EthernetProperties = p;
                }
            }
        }

        /// <summary>
        /// Saves to the project only; nothing is sent to the device here. The network view model
        /// reference on RootVM is cleared before closing.
        /// </summary>
        public void OnOK()
        {
            RootVM.networkVM = null;
            SaveToProject();
            Close();

            // With system reset allowed and an Ethernet connection, a system reset follows the
            // close.
            if (RootVM.AllowSystemReset && RootVM.DeviceVM.IsEthernetConnection())
            {
                // Kind of kludgy, but worth it for finding potential issues early on
                RootVM.SystemResetCommand.Execute(null);
            }
        }

        private StandardCommand _cancelCommand;
        public StandardCommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new StandardCommand(OnCancel);
                }

                return _cancelCommand;
            }
        }

        /// <summary>
        /// Closing the window any other way takes the cancel path, without saving.
        /// </summary>
        public override ICommand CancelCloseCommand
        {
            get { return CancelCommand; }
        }

        /// <summary>
        /// Closes without saving, so unsaved edits are dropped and the project keeps its values;
        /// the reset rule matches OnOK.
        /// </summary>
        public void OnCancel()
        {
            RootVM.networkVM = null;
            Close();

            if (RootVM.AllowSystemReset && RootVM.DeviceVM.IsEthernetConnection())
            {
                // Kind of kludgy, but worth it for finding potential issues early on
                RootVM.SystemResetCommand.Execute(null);
            }
        }

        private StandardCommand<object> _networkHelpCommand;
        public StandardCommand<object> NetworkHelpCommand
        {
            get
            {
                if (_networkHelpCommand == null)
                {
                    _networkHelpCommand = new StandardCommand<object>(OnNetworkHelp);
                }

                return _networkHelpCommand;
            }
        }

        /// <summary>
        /// Opens the basic-tab network help topic; the command parameter is ignored.
        /// </summary>
        public void OnNetworkHelp(object parameter)
        {
            RootVM.ShowHelp(HelpTopic.NETWORK_SETTINGS_BASIC_TAB);
        }
    }
}
