using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CALVAVO.GaldeNo;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Dialogs;
using CALVAVO.ViewModel.Discovery;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Communication
{
    /// <summary>
    /// Holds the connected controller: connects over the network (from the controller list) or
    /// over USB (ports the serial listener reports), runs live mode and relays the monitor's
    /// events as messages, and starts the device dialogs (receive, send, passwords, network
    /// settings, factory default).
    /// </summary>
    public class DeviceManagerVM : ViewModelBase, IDisposable
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(DeviceManagerVM));

        /// <summary>
        /// The controller's command port; the network stand-in listens on it too.
        /// </summary>
        public const int CONTROLLER_TCP_PORT = 63752;

        public enum NetworkConnectionResult
        {
            CONNECT_SUCCESS,
            CONNECT_FAILED,
            /// <summary>
            /// Returned when a stream other than Command is requested from a controller reporting
            /// both CVE and LVE as "Disabled".
            /// </summary>
            CONNECT_BLOCKED_CVE_LVE_DISABLED
        }

        private XS26Device _device;
        private bool _isLiveMode;
        private bool _isSimulationMode;
        private bool _needSetPassword;
        private bool _networkConnectionInProgress;
        private bool _allowFactoryDefaultTransfer;
        private FunctionalMonitorBase _functionalMonitor;
        private SerialPortListenerService _usbListener;
        private StandardCommand _toggleLiveModeCommand;
        private StandardCommand _sendNetworkCommand;
        private StandardCommand _importNetworkCommand;
        private StandardCommand _sendCommand;
        private StandardCommand _receiveCommand;
        private StandardCommand _passwordCommand;
        private StandardCommand _factoryDefaultCommand;

        public DeviceManagerVM()
        {
            StartUsbListener();
        }

        #region Device and connection

        public XS26Device Device
        {
            get { return _device; }
            private set
            {
                // Set returns true only on an actual change, so the factory default state is
                // recomputed once per connect or disconnect.
                if (Set(() => Device, ref _device, value))
                {
                    RefreshAllowFactoryDefaultTransfer();
                }
            }
        }

        public bool NeedSetPassword
        {
            get { return _needSetPassword; }
            set { Set(() => NeedSetPassword, ref _needSetPassword, value); }
        }

        public bool NetworkConnectionInProgress
        {
            get { return _networkConnectionInProgress; }
            private set { Set(() => NetworkConnectionInProgress, ref _networkConnectionInProgress, value); }
        }

        public bool IsEthernetConnection()
        {
            var device = _device;
            // A connection counts as Ethernet only when the device has a client of type TCP.
            return device != null && device.GaldeNoClient != null && device.GaldeNoClient.Type == ClientType.TCP;
        }

        /// <summary>
        /// The connected controller's configuration can be read by this program: its master and
        /// format IDs are within the ranges the configuration reader handles.
        /// </summary>
        public bool IsDeviceCompatible()
        {
            if (_device == null || _device.ModelInfo == null)
                return false;
            var info = _device.ModelInfo.BaseModuleInformation;
            // All four bounds are inclusive. No model information counts as incompatible.
            return info.MasterID >= XMLConfiguration.CONFIGURATION_MASTER_ID_MINIMUM
                && info.MasterID <= XMLConfiguration.CONFIGURATION_MASTER_ID_MAXIMUM
                && info.FormatID >= XMLConfiguration.CONFIGURATION_FORMAT_ID_MINIMUM
                && info.FormatID <= XMLConfiguration.CONFIGURATION_FORMAT_ID_MAXIMUM;
        }

        public string GetConnectedControllerName()
        {
            var device = _device;
            if (device == null)
                return string.Empty;
            // A non-empty controller name from the network settings wins over the model's text ID.
            // With no device, or neither value available, the result is an empty string.
            if (device.NetworkProperties != null && !string.IsNullOrEmpty(device.NetworkProperties.EthernetSettings.ControllerName))
                return device.NetworkProperties.EthernetSettings.ControllerName;
            return device.ModelInfo == null ? string.Empty : device.ModelInfo.BaseModuleInformation.ModuleDescriptor.TextID;
        }

        /// <summary>
        /// Opens the controller at the entry's address with the chosen stream. Runs on a worker
        /// thread; returns the device, or null with the reason in result. A secured (lower) stream
        /// is refused for a controller that reports both CVE and LVE disabled.
        /// </summary>
        public XS26Device CreateNetworkDeviceInstance(ControllerInformation controller, TCPStreamType streamType, IProgress<ProgressReportArg> progress, out NetworkConnectionResult result)
        {
            result = NetworkConnectionResult.CONNECT_FAILED;
            // When a device is already open, or no controller is given, nothing is opened and
            // result stays CONNECT_FAILED.
            if (controller == null || _device != null)
                return null;

            // Only the Command stream is allowed when both flags read "Disabled". The comparison
            // is an exact, case-sensitive string match.
            if (streamType != TCPStreamType.Command && controller.CVEenable == "Disabled" && controller.LVEenable == "Disabled")
            {
                result = NetworkConnectionResult.CONNECT_BLOCKED_CVE_LVE_DISABLED;
                return null;
            }

            // The flag covers the whole open attempt and is cleared in finally, also when Create
            // throws.
            NetworkConnectionInProgress = true;
            try
            {
                XS26Device device = XS26Device.Create(new TCPClientInstance(controller.IPAddress, CONTROLLER_TCP_PORT, streamType), MessengerInstance, progress);
                if (device == null)
                    return null;

                result = NetworkConnectionResult.CONNECT_SUCCESS;
                // This method runs on a worker thread; OnConnected touches bound properties and
                // dialogs, so it is marshalled.
                Invoke(() => OnConnected(device));
                return device;
            }
            finally
            {
                NetworkConnectionInProgress = false;
            }
        }

        /// <summary>
        /// Closes the connected device; live mode must have been stopped first.
        /// </summary>
        public void DisconnectDeviceInstance()
        {
            var device = _device;
            if (device == null)
                return;
            if (IsLiveMode)
                StopLiveMode();
            // The device is detached before Close. Bindings and command checks then see no device
            // even if Close throws; that failure is only logged.
            Device = null;
            NeedSetPassword = false;
            try
            {
                device.Close();
            }
            catch (Exception ex)
            {
                _log.Warn("closing the device failed", ex);
            }
        }

        /// <summary>
        /// Ends live mode and waits until the live monitor has stopped talking to the device.
        /// </summary>
        public async Task CloseActiveLiveMonitor()
        {
            if (!IsLiveMode)
                return;
            var device = _device;
            // The monitor is cleared before live mode ends, so Relay drops any event the old
            // monitor still raises. Views get the "not monitoring" message first.
            FunctionalMonitor = null;
            IsLiveMode = false;
            if (device != null)
            {
                // LiveModeEnd runs on the thread pool so the caller's thread is not held while the
                // device finishes. AfterLiveModeChanged runs only after it has returned.
                await Task.Run(() => device.LiveModeEnd());
            }
            AfterLiveModeChanged();
        }

        /// <summary>
        /// A new device shows its information and what can be done with it (receive, logs).
        /// </summary>
        private void OnConnected(XS26Device device)
        {
            Device = device;
            var root = RootVM;
            // The Ethernet-only toolbar options and system reset are only enabled here, for TCP
            // connections.
            if (root != null && IsEthernetConnection())
            {
                root.AllowToolBarEthernetOnlyOptions = true;
                root.AllowSystemReset = true;
            }
            // Every new connection, USB or network, opens the receive dialog for the device's
            // model information.
            ShowDialog(new ReceiveConfigurationVM(this, device.ModelInfo));
        }

        /// <summary>
        /// USB controllers appear as serial ports; the first one found is connected while no
        /// device is open, and losing its port disconnects it. Where the port watcher can't run,
        /// only network connections are offered.
        /// </summary>
        private void StartUsbListener()
        {
            try
            {
                _usbListener = new XS26ListenerService();
                // Bulk changes arrive on the listener's thread; BeginInvoke queues the handling on
                // the UI thread without waiting for it.
                _usbListener.Instances.CollectionChangedBulk += (s, e) => BeginInvoke(UsbPortsChanged);
                _usbListener.StartService();
            }
            catch (Exception ex)
            {
                // With no listener, UsbPortsChanged returns at once, so only network connections
                // remain.
                _log.Info("USB port watcher not available", ex);
                _usbListener = null;
            }
        }

        private void UsbPortsChanged()
        {
            if (_usbListener == null)
                return;
            var ports = _usbListener.Instances.ToArray();
            var device = _device;
            // While a USB device is open, a port change only checks whether its port has gone.
            // With an Ethernet device open, nothing happens here, because the device is not null.
            if (device != null && !IsEthernetConnection())
            {
                var connected = device.ClientInfo as CALVAVO.GaldeNo.SerialPortInstance;
                if (connected != null && !ports.Any(p => p.PortID == connected.PortID))
                {
                    // Live mode is ended and awaited before the disconnect, which runs through
                    // Invoke. IsLiveMode is already false by then, so DisconnectDeviceInstance
                    // does not stop live mode a second time.
                    CloseActiveLiveMonitor().ContinueWith(t => Invoke(DisconnectDeviceInstance));
                }
                return;
            }

            // Only the first reported port is tried. Create runs off the UI thread, and when it
            // returns null no dialog is shown and nothing is connected.
            if (device == null && ports.Length > 0)
            {
                var port = ports[0];
                Task.Run(() =>
                {
                    XS26Device usbDevice = XS26Device.Create(new CALVAVO.GaldeNo.SerialPortInstance(port.PortDescription, port.PortID), MessengerInstance);
                    if (usbDevice != null)
                    {
                        Invoke(() => OnConnected(usbDevice));
                    }
                });
            }
        }

        #endregion

        #region Live mode and simulation

        public bool IsLiveMode
        {
            get { return _isLiveMode; }
            private set { Set(() => IsLiveMode, ref _isLiveMode, value); }
        }

        public bool IsSimulationMode
        {
            get { return _isSimulationMode; }
            set { Set(() => IsSimulationMode, ref _isSimulationMode, value); }
        }

        /// <summary>
        /// The monitor whose state changes are sent as messages: the live monitor while live, or
        /// the simulator's. Setting null ends monitoring and tells the views so.
        /// </summary>
        public FunctionalMonitorBase FunctionalMonitor
        {
            get { return _functionalMonitor; }
            set
            {
                // Assigning the current monitor again is a no-op, so no handler is subscribed
                // twice.
                if (_functionalMonitor == value)
                    return;
                if (_functionalMonitor != null)
                {
                    Unsubscribe(_functionalMonitor);
                    // The first argument false tells views that monitoring ended. It is sent
                    // before a new monitor is subscribed, so the views see the old monitor end
                    // before the new one starts.
                    MessengerInstance.Send(new DeviceStateChangedMessage(false, default(OperatingStateType), null, null, null));
                }
                _functionalMonitor = value;
                if (_functionalMonitor != null)
                {
                    Subscribe(_functionalMonitor);
                }
                RaisePropertyChanged(() => FunctionalMonitor);
            }
        }

        public StandardCommand ToggleLiveModeCommand
        {
            get
            {
                if (_toggleLiveModeCommand == null)
                {
                    _toggleLiveModeCommand = new StandardCommand(() =>
                    {
                        if (IsLiveMode)
                            StopLiveMode();
                        else
                            StartLiveMode();
                    }, () => _device != null && (IsLiveMode || !IsSimulationMode));
                    // Hooked once, on first access. Any property change re-evaluates the command:
                    // stopping is always allowed with a device, starting is not allowed in
                    // simulation.
                    PropertyChanged += (s, e) => _toggleLiveModeCommand.RaiseCanExecuteChanged();
                }
                return _toggleLiveModeCommand;
            }
        }

        private void StartLiveMode()
        {
            var root = RootVM;
            var device = _device;
            if (root == null || device == null || root.Model == null)
                return;

            // The monitor is assigned before LiveModeStart, so its first events already pass the
            // sender check in Relay.
            FunctionalMonitor = new FunctionalMonitor(root.Model);
            // The failure callback is marshalled to the UI thread. It only acts while still live,
            // so a failure reported after a stop is ignored and the dialog is shown at most once.
            device.LiveModeStart((FunctionalMonitor)FunctionalMonitor, info => Invoke(() =>
            {
                if (IsLiveMode)
                {
                    StopLiveMode();
                    ShowDialog(new CommFailureVM(info));
                }
            }));
            IsLiveMode = true;
            // ISD gets the live service and starts listening; Isd only gets the service.
            if (root.ISD != null)
            {
                root.ISD.SetLiveModeService(device.LiveMonitorService);
                root.ISD.StartListen();
            }
            if (root.Isd != null)
            {
                root.Isd.SetLiveModeService(device.LiveMonitorService);
            }
            root.CurrentTabSetToLive();
            AfterLiveModeChanged();
        }

        private void StopLiveMode()
        {
            var device = _device;
            FunctionalMonitor = null;
            IsLiveMode = false;
            if (device != null)
            {
                device.LiveModeEnd();
            }
            AfterLiveModeChanged();
        }

        private void AfterLiveModeChanged()
        {
            var root = RootVM;
            if (root == null)
                return;
            // This runs after both start and stop; the ISD and Isd services are only cleared when
            // live mode has ended.
            if (!IsLiveMode && root.ISD != null)
            {
                root.ISD.SetLiveModeService(null);
                root.ISD.StopListen();
            }
            if (!IsLiveMode && root.Isd != null)
            {
                root.Isd.SetLiveModeService(null);
            }
            root.ToggleLiveMode();
            RefreshAllowFactoryDefaultTransfer();
        }

        private void Subscribe(FunctionalMonitorBase monitor)
        {
            monitor.StateChangedElement += Monitor_StateChangedElement;
            monitor.StateChangedConnections += Monitor_StateChangedConnections;
            monitor.StateChangedControlMode += Monitor_StateChangedControlMode;
            monitor.StateChangedUpTime += Monitor_StateChangedUpTime;
            monitor.StateChangedLockoutLogRecords += Monitor_StateChangedLockoutLogRecords;
            monitor.StateChangedTerminals += Monitor_StateChangedTerminals;
            monitor.StateChangedTimer += Monitor_StateChangedTimer;
            monitor.StateChangedIsdChannels += Monitor_StateChangedIsdChannels;
            monitor.StateChangedIsdDevice += Monitor_StateChangedIsdDevice;
            monitor.StateChangedIsdChannels4 += Monitor_StateChangedIsdChannels4;
            monitor.StateChangedIsdChainInfo += Monitor_StateChangedIsdChainInfo;
        }

        private void Unsubscribe(FunctionalMonitorBase monitor)
        {
            monitor.StateChangedElement -= Monitor_StateChangedElement;
            monitor.StateChangedConnections -= Monitor_StateChangedConnections;
            monitor.StateChangedControlMode -= Monitor_StateChangedControlMode;
            monitor.StateChangedUpTime -= Monitor_StateChangedUpTime;
            monitor.StateChangedLockoutLogRecords -= Monitor_StateChangedLockoutLogRecords;
            monitor.StateChangedTerminals -= Monitor_StateChangedTerminals;
            monitor.StateChangedTimer -= Monitor_StateChangedTimer;
            monitor.StateChangedIsdChannels -= Monitor_StateChangedIsdChannels;
            monitor.StateChangedIsdDevice -= Monitor_StateChangedIsdDevice;
            monitor.StateChangedIsdChannels4 -= Monitor_StateChangedIsdChannels4;
            monitor.StateChangedIsdChainInfo -= Monitor_StateChangedIsdChainInfo;
        }

        // The monitor raises its events on the service's thread; the views get them on the UI
        // thread, and only from the monitor that is current.
        private void Relay<TMessage>(object sender, TMessage message)
        {
            Invoke(() =>
            {
                // The message is queued for the UI thread, so the monitor may have been replaced
                // by the time it runs. Only messages from the current monitor reach the views.
                if (sender == _functionalMonitor)
                    MessengerInstance.Send(message);
            });
        }

        private void Monitor_StateChangedElement(object sender, StateChangedElementEventArgs e)
        {
            // The sender is cast to FunctionalMonitorBase, so this handler must only be attached
            // to such monitors.
            Relay(sender, new DeviceStateChangedMessage(true, e.TargetState, e.TargetElement, null, (FunctionalMonitorBase)sender,
                e.BitStateControl, e.BitStateLive, e.BitStateFault, e.BitStateAlternate1, e.BitStateAlternate2, e.BitStateAlternate3));
        }

        private void Monitor_StateChangedConnections(object sender, StateChangedConnectionsEventArgs e)
        {
            Relay(sender, new DeviceStateChangedMessage(true, e.TargetState, null, e.TargetConnections, (FunctionalMonitorBase)sender));
        }

        private void Monitor_StateChangedControlMode(object sender, StateChangedControlModeEventArgs e) { Relay(sender, e.ControlMode); }
        private void Monitor_StateChangedUpTime(object sender, StateChangedUpTimeEventArgs e) { Relay(sender, e.UpTime); }
        private void Monitor_StateChangedLockoutLogRecords(object sender, StateChangedLockoutLogRecordsEventArgs e) { Relay(sender, e); }
        private void Monitor_StateChangedTimer(object sender, StateChangedTimerEventArgs e) { Relay(sender, new UpdateTimerProgressMessage(e.ElementTimer)); }
        private void Monitor_StateChangedIsdChannels(object sender, StateChangedIsdChannelsEventArgs e) { Relay(sender, e); }
        private void Monitor_StateChangedIsdDevice(object sender, StateChangedIsdDeviceEventArgs e) { Relay(sender, e); }
        private void Monitor_StateChangedIsdChannels4(object sender, StateChangedIsdChannels4EventArgs e) { Relay(sender, e); }
        private void Monitor_StateChangedIsdChainInfo(object sender, StateChangedIsdChainInfoEventArgs e) { Relay(sender, e); }

        private void Monitor_StateChangedTerminals(object sender, StateChangedTerminalsEventArgs e)
        {
            Relay(sender, e);
            // Terminal changes produce two messages, the event args themselves and a
            // TerminalStateChangedMessage, in that order.
            Relay(sender, new TerminalStateChangedMessage());
        }

        #endregion

        #region Configuration, passwords and network

        /// <summary>
        /// Asks for the view password, reads the configuration and makes it the open project.
        /// </summary>
        public void OnRead()
        {
            var device = _device;
            if (device == null)
                return;
            // The callback only runs after the password was accepted.
            PromptForPassword(PasswordDemandType.VIEW_CONFIG, (pwd, auth) =>
            {
                CommProgress<BinaryProject> progress = device.ReadConfig();
                var progressVm = new CommProgressVM(progress, true) { HeaderText = TextVM.FromTextKey(TextKey.Progress_Read) };
                ShowDialog(progressVm);
                progress.Completed += (s, e) =>
                {
                    if (e.Success)
                    {
                        RootVM.ModelSetFromBinary(e.Result, null);
                    }
                    else
                    {
                        ShowDialog(new CommFailureVM(e));
                    }
                };
            });
        }

        /// <summary>
        /// Opens the password manager of the connected controller with the user 1 password given.
        /// </summary>
        public void OnPassword(string user1Password)
        {
            if (_device == null)
                return;
            ShowDialog(new PasswordManagerVM(_device, user1Password, NeedSetPassword));
        }

        /// <summary>
        /// Saving a confirmed configuration with its network passwords locked down: the password
        /// block is fetched from the controller (after a network login when on Ethernet) into the
        /// binary, which is then written.
        /// </summary>
        public void OnFetchingFlexBlock1(BinaryProject bProj, FileInfo fileInfo)
        {
            var root = RootVM;
            if (_device != null)
            {
                bool allowed = true;
                if (IsEthernetConnection())
                {
                    // On Ethernet the block is fetched only after a login as the privileged user.
                    // Over USB no login is made.
                    ServiceResult<NetworkLoginService> login = _device.NetworkLogin(NetworkLoginMode.ProtectedGroupAllowChanges, null);
                    allowed = login.Success && login.ReturnValue.GetAuthorizedUser() == AUTH_USER.Privileged;
                }
                if (allowed)
                {
                    root.ReadFlexBlock1ToBinaryProject(bProj);
                }
            }
            // The file is written in every case: without the fetched block when there is no device
            // or the login is refused.
            bProj.WriteToFile(fileInfo);
        }

        public bool AllowFactoryDefaultTransfer
        {
            get { return _allowFactoryDefaultTransfer; }
            private set { Set(() => AllowFactoryDefaultTransfer, ref _allowFactoryDefaultTransfer, value); }
        }

        /// <summary>
        /// The factory default can be sent while a controller is connected and not live.
        /// </summary>
        public void RefreshAllowFactoryDefaultTransfer()
        {
            // Recomputed when the device changes and after every live mode change.
            AllowFactoryDefaultTransfer = _device != null && !_isLiveMode;
        }

        public StandardCommand ReceiveCommand
        {
            get
            {
                return _receiveCommand ?? (_receiveCommand = new StandardCommand(
                    () => ShowDialog(new ReceiveConfigurationVM(this, _device.ModelInfo)),
                    () => _device != null && !IsLiveMode));
            }
        }

        /// <summary>
        /// Sends the open project, or the confirmed binary it came from, to the controller.
        /// </summary>
        public StandardCommand SendCommand
        {
            get
            {
                return _sendCommand ?? (_sendCommand = new StandardCommand(() =>
                {
                    var root = RootVM;
                    // The confirmed binary is sent in preference to the open model whenever one
                    // exists.
                    SendConfigurationVM vm = root.ModelConfirmed != null
                        ? new SendConfigurationVM(root.ModelConfirmed, _device)
                        : new SendConfigurationVM(root.Model, _device);
                    ShowDialog(vm);
                }, () => _device != null && !IsLiveMode && RootVM != null && RootVM.Model != null));
            }
        }

        public StandardCommand PasswordCommand
        {
            get
            {
                return _passwordCommand ?? (_passwordCommand = new StandardCommand(
                    () => PromptForPassword(PasswordDemandType.DEMAND_USER1, (pwd, auth) => OnPassword(pwd)),
                    () => _device != null && !IsLiveMode));
            }
        }

        /// <summary>
        /// After the user confirms, the controller is reset to the factory default configuration.
        /// </summary>
        public StandardCommand FactoryDefaultCommand
        {
            get
            {
                return _factoryDefaultCommand ?? (_factoryDefaultCommand = new StandardCommand(() =>
                {
                    var confirm = new ResetFactoryDefaultVM();
                    confirm.RequestClose += (s, e) =>
                    {
                        // The device is checked again because it can be disconnected while the
                        // confirmation dialog is open.
                        if (confirm.Continue && _device != null)
                        {
                            new SendConfigurationVM(BinaryProject.CreateFromProject(RootVM.Model), _device).OnFactoryDefault(null);
                        }
                    };
                    ShowDialog(confirm);
                }, () => AllowFactoryDefaultTransfer));
            }
        }

        /// <summary>
        /// Writes the open project's network settings to the controller.
        /// </summary>
        public StandardCommand SendNetworkCommand
        {
            get
            {
                return _sendNetworkCommand ?? (_sendNetworkCommand = new StandardCommand(() =>
                {
                    // Device and project are captured when the command runs, so the password
                    // callback sends to that device even if either changes meanwhile.
                    var device = _device;
                    var project = RootVM.Model;
                    PromptForPassword(PasswordDemandType.CHANGE_NETWORK_SETTINGS, (pwd, auth) =>
                    {
                        CommProgress<object> progress = device.SendNetwork(project, pwd);
                        ShowDialog(new CommProgressVM(progress, true));
                        progress.Completed += (s, e) =>
                        {
                            if (!e.Success)
                                ShowDialog(new CommFailureVM(e));
                        };
                    });
                }, () => _device != null && !IsLiveMode));
            }
        }

        /// <summary>
        /// Reads the controller's network settings into the open project.
        /// </summary>
        public StandardCommand ImportNetworkCommand
        {
            get
            {
                return _importNetworkCommand ?? (_importNetworkCommand = new StandardCommand(() =>
                {
                    ServiceResult<Model.Property.Owner> result = _device.NetworkSettingsReadProperties();
                    if (result.Success)
                    {
                        // The controller name is read separately only when CVE/LVE is supported.
                        // It replaces the name in the properties that were read.
                        if (_device.CveLveSupported)
                        {
                            _device.ReadControllerName();
                            result.ReturnValue.EthernetSettings.ControllerName = _device.NetworkProperties.EthernetSettings.ControllerName;
                        }
                        RootVM.Model.UpdateEthernetProperties(result.ReturnValue);
                    }
                    else
                    {
                        ShowDialog(new CommFailureVM(result));
                    }
                }, () => _device != null && !IsLiveMode));
            }
        }

        private void PromptForPassword(PasswordDemandType demand, Action<string, AuthData> onSuccess)
        {
            // Ethernet connections use the network password prompt, USB connections the local one.
            if (IsEthernetConnection())
                UserPasswordVM.PromptForNetworkPassword(demand, onSuccess, _device, MessengerInstance);
            else
                UserPasswordVM.PromptForPassword(demand, onSuccess, _device, MessengerInstance);
        }

        #endregion

        public void Dispose()
        {
            if (_usbListener != null)
            {
                try
                {
                    // The watcher is stopped first, so no port change can open a new device during
                    // teardown. A failure to stop is logged and the listener is dropped anyway.
                    _usbListener.StopService();
                }
                catch (Exception ex)
                {
                    _log.Warn("stopping the USB port watcher failed", ex);
                }
                _usbListener = null;
            }
            // Live mode is stopped before the device is closed, the same order
            // DisconnectDeviceInstance keeps.
            if (IsLiveMode)
                StopLiveMode();
            DisconnectDeviceInstance();
        }
    }
}
