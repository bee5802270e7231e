/*
 * Backs a dialog that lists controllers found by broadcast discovery, plus controllers the user
 * adds by IP address, and connects to or disconnects from one of them. The sensor discovery
 * service raises collection changes of DiscoveryReplyPacket items. The handler moves each change
 * onto the UI dispatcher, matches packets to ControllerInformation rows by MAC address, adds,
 * updates or removes rows, and then flags rows that share an IP address. The network interface
 * service pushes its interface list into the sensor service, and a two-second DispatcherTimer
 * keeps ActiveUsbConnection in step with the device currently open in RootVM.DeviceVM. A
 * connection attempt locks every row, opens the device on a worker task while reporting progress,
 * and on success stops discovery and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using CALVAVO.Model;
using CALVAVO.Common;
using CALVAVO.Language;
using CALVAVO.GaldeNo;
using CALVAVO.Networking2;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Communication;
using CALVAVO.ViewModel.Dialogs;
using CALVAVO.ViewModel.Text;
using CALVAVO.Services;

namespace CALVAVO.ViewModel.Discovery
{
    /// <summary>
    /// Holds one shared _controllerList that discovery handlers, manual entries and connection
    /// logic all mutate, so row state such as ErrorIP and the connection state depends on the order
    /// those handlers run on the dispatcher.
    /// </summary>
    public class AvailableControllersVM : DialogBase
    {
        #region Constants

        private static int TCP_CONNECTION_PORT_ID = 55436;

        /// <summary>
        /// Not readonly because StartDiscovery replaces it with a new instance on every restart and
        /// subscribes the interface handler to that new instance.
        /// </summary>
        private NetworkNeighborhoodDiscoveryService _NetworkNeighborhoodDiscoveryService = new NetworkNeighborhoodDiscoveryService();
        /// <summary>
        /// Keeps one instance for the dialog's lifetime, so IsRunning and the DiscoveredSensors
        /// subscription stay tied to it across pause and restart.
        /// </summary>
        private readonly SensorNeighborhoodDiscoveryService _SensorNeighborhoodDiscoveryService = new SensorNeighborhoodDiscoveryService();
        /// <summary>
        /// Passed as the milliseconds argument of the TimeSpan given to the timer in the
        /// constructor.
        /// </summary>
        public static readonly int DEFAULT_USB_INFO_UPDATE_INTERVAL_MSEC = 2000;    // Milliseconds (2 seconds)
        private readonly DispatcherTimer _UpdateIntervalTimer = new DispatcherTimer();// Interval Timer

        /// <summary>
        /// Reflects only the sensor service, which StopOrRestartDiscovery also uses to decide
        /// whether to pause or restart.
        /// </summary>
        public bool IsRunning { get { return _SensorNeighborhoodDiscoveryService.IsEnabled; } }
        #endregion

        public ObservableCollection<ControllerInformation> ControllerList { get { return _controllerList; } }
        /// <summary>
        /// Backing list for ControllerList; discovered rows, manual rows and test rows all live
        /// here and are matched by reference or by MAC text.
        /// </summary>
        public ObservableCollection<ControllerInformation> _controllerList = new ObservableCollection<ControllerInformation>();

        private NetworkInterface _selectedNetworkInterface;
        public ControllerInformation _selectedController;
        /// <summary>
        /// Passed to CreateNetworkDeviceInstance when connecting, and copied into the outgoing
        /// selection whenever SelectedController changes.
        /// </summary>
        private TCPStreamType _tcpStreamTypeValue = TCPStreamType.Command;//to maintain the selection with details panel open
        private DataGridRowDetailsVisibilityMode _OpenControllerDetails;
        private StandardCommand _okCommand;
        private StandardCommand _manualAddEntryCommand;
        private StandardCommand _connectCommand, _disconnectCommand, _ShowListDetailsCommand;
        private StandardCommand<string> _SendFlashLedCommand;
        private string _stopDiscoveryStatus = "";
        private StandardCommand _pauseDiscoveryCommand;
        private bool _ShowConnectingProgress;
        private bool _ActiveUsbConnection;
        /// <summary>
        /// This default is replaced by the saved ManualIPBox setting in the constructor.
        /// </summary>
        private string _ManualAddress = "192.168.0.1";//for rack
        /// <summary>
        /// Drives both the MAX_MANUAL_ENTRIES cap and the row name: the third manual entry is named
        /// "Unknown (Manual Entry3)".
        /// </summary>
        private int numManualEntries = 0;
        private int numLabel = 0;
        private int _progressValue = 0;
        private string _progressTextValue = "";
        private bool _connectionActive = false;
        private int MAX_MANUAL_ENTRIES = 10;
        /// <summary>
        /// True only between the start and end of the awaited part of StartConnectingToController;
        /// exposed read-only through PCIConnectionInProgress.
        /// </summary>
        private bool _PCIConnectionInProgress = false;
        private StandardCommand _testAddCommand;
        private StandardCommand _testDelCommand;
        private StandardCommand _testChangeCommand;

        /// <summary>
        /// Registers the series ID and channel status before enabling discovery, hooks the
        /// collection events, then runs one USB check at once, because the timer's first tick comes
        /// only after a full interval.
        /// </summary>
        public AvailableControllersVM()
        {
            _SensorNeighborhoodDiscoveryService.RegisterSensorSeriesID("CALVAVO/SC10");    // Pass in the Family type this application is specific to

            _SensorNeighborhoodDiscoveryService.ChannelStatus = new ChannelStatus("Sensor Discovery");

            _ManualAddress = CALVAVO.ViewModel.Properties.Settings.Default.ManualIPBox; //IP addr box
            
            // The sensor service receives its interface list only through this handler, so
            // discovery depends on this event firing.
            _NetworkNeighborhoodDiscoveryService.NetworkInterfaces.CollectionChangedBulk += NetworkInterfaces_CollectionChangedBulk;
            
            _SensorNeighborhoodDiscoveryService.IsEnabled = true;
            _NetworkNeighborhoodDiscoveryService.IsEnabled = true;
            // Sets the button text to "Pause Discovery" and notifies IsRunning now that the sensor
            // service is enabled.
            UpdateDiscoveryStatus(true);   // Start

            ((INotifyCollectionChanged)_SensorNeighborhoodDiscoveryService.DiscoveredSensors).CollectionChanged += DiscoveredSensors_CollectionChanged;
            // A discovered controller whose IP changes can create or clear an address clash, so
            // duplicates are re-checked.
            _SensorNeighborhoodDiscoveryService.UpdateIPAddressOnDiscoveryEntry += new EventHandler<EventArgs>(_SensorNeighborhoodDiscoveryService_UpdateIPAddressOnDiscoveryEntry);

            UpdateExistingUsbConnectionInfo();

            _UpdateIntervalTimer.Interval = new TimeSpan(0, 0, 0, 0, DEFAULT_USB_INFO_UPDATE_INTERVAL_MSEC);
            _UpdateIntervalTimer.Tick += _UpdateUSBInfoIntervalTimer_Tick;
            _UpdateIntervalTimer.Start();
        }

        /// <summary>
        /// The timer ticks on the dispatcher thread; the check is queued through BeginInvoke rather
        /// than run inline.
        /// </summary>
        private void _UpdateUSBInfoIntervalTimer_Tick(object sender, EventArgs e)
        {
            ViewModelBase.BeginInvoke(UpdateExistingUsbConnectionInfo);
        }

        /// <summary>
        /// True only when a device is open and it is not the Ethernet one. The setter ignores
        /// unchanged values, so the two-second polling raises no change events while the state is
        /// steady.
        /// </summary>
        public void UpdateExistingUsbConnectionInfo()
        {
            //If connected via Ethernet, DeviceVM.Device will return null, also sanity check that the device is Ethernet connected.
            ActiveUsbConnection = (RootVM.DeviceVM.Device != null && (!RootVM.DeviceVM.IsEthernetConnection()));
        }

        private void _SensorNeighborhoodDiscoveryService_UpdateIPAddressOnDiscoveryEntry(object sender, EventArgs e)
        {
            CheckDuplicateIp();
        }

        /// <summary>
        /// Reverses the constructor's subscriptions and stops both services and the timer, running
        /// only when the garbage collector finalizes the object.
        /// </summary>
        ~AvailableControllersVM()
        {
            _NetworkNeighborhoodDiscoveryService.NetworkInterfaces.CollectionChangedBulk -= NetworkInterfaces_CollectionChangedBulk;
            _SensorNeighborhoodDiscoveryService.IsEnabled = false;
            _NetworkNeighborhoodDiscoveryService.IsEnabled = false;
            ((INotifyCollectionChanged)_SensorNeighborhoodDiscoveryService.DiscoveredSensors).CollectionChanged -= DiscoveredSensors_CollectionChanged;
            _UpdateIntervalTimer.Stop();
            _UpdateIntervalTimer.Tick -= _UpdateUSBInfoIntervalTimer_Tick;
        }

        /// <summary>
        /// Queues a WPF command requery on the dispatcher so CanExecute is re-evaluated from the UI
        /// thread.
        /// </summary>
        private void HandleCommandRequery(object sender, EventArgs e)
        {
            ViewModelBase.BeginInvoke(CommandManager.InvalidateRequerySuggested);
        }

        /// <summary>
        /// The event may come from a discovery thread, so the body runs through
        /// Application.Current.Dispatcher.InvokeAsync and the bound collection is only touched on
        /// the UI thread.
        /// </summary>
        private void DiscoveredSensors_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                switch (e.Action)
                {
                    // A packet whose MAC already has a row updates that row instead of adding a
                    // second one; for example, a repeat reply for the same MAC only refreshes the
                    // row's fields.
                    case NotifyCollectionChangedAction.Add:// New packets are added to the list, or update an existing entry
                        foreach (DiscoveryReplyPacket newDesc in e.NewItems.OfType<DiscoveryReplyPacket>())//grab the new packets from the discovery service
                        {
                            //Any entry should have a corresponding DiscoveryReplyPacket
                            newDesc.PropertyChanged += EntityViewModelPropertyChanged;  //subscribe to changes in the DiscDescriptor
                            // Subscribing to PropertyChanged before the lookup lets later field
                            // changes on this packet flow to the row through
                            // EntityViewModelPropertyChanged.
                            ControllerInformation contInfo = FindEntryFromDescriptor(newDesc);

                            if (contInfo == null)
                            {
                                // New rows are built knowing whether any device, USB or Ethernet,
                                // is open at the time they appear.
                                bool connecting = (RootVM.DeviceVM.Device != null);
                                _controllerList.Add(new ControllerInformation(newDesc, connecting));
                            }
                            else
                            {
                                contInfo.UpdateFromDiscoveryReplyPacket(newDesc, true);
                            }

                            // Queued through BeginInvoke, so the check runs after this handler
                            // finishes instead of in the middle of the loop.
                            CheckDuplicateIp();
                        }
                        break;
                    // Unsubscribing stops a replaced packet from writing into a row; the row is
                    // dropped only if one still carries that packet's MAC.
                    case NotifyCollectionChangedAction.Remove://These have been replaced, and should be deleted from the list
                        foreach (DiscoveryReplyPacket oldDesc in e.OldItems.OfType<DiscoveryReplyPacket>())//grab the old packets from the discovery service
                        {
                            oldDesc.PropertyChanged -= EntityViewModelPropertyChanged;  //unsubscribe from changes in the DiscDescriptor
                            ControllerInformation contInfo = FindEntryFromDescriptor(oldDesc);
                            if (contInfo != null)
                            {
                                _controllerList.Remove(contInfo);
                            }
                        }
                        break;
                    default:
                        break;
                }
                // Raised for every action, including ones the default branch ignores.
                RaisePropertyChanged(() => ControllerList);
                return;
            });
        }

        private void CheckDuplicateIp()
        {
            ViewModelBase.BeginInvoke(() =>
            {
                //Clear any error flags:
                for (int i = 0; i < _controllerList.Count; i++)
                {
                    _controllerList[i].ErrorIP = false;
                }
                //Now look for any duplicates, skipping entries that are the same index in the list:
                for (int i = 0; i < _controllerList.Count; i++)
                {
                    ControllerInformation check = _controllerList[i];

                    foreach (ControllerInformation cont in _controllerList)
                    {
                        // Compares by reference, so only the row itself is skipped; two different
                        // rows with the same IP are still compared.
                        if (cont == check) continue;//SKip ourselves.

                        if (cont.IPAddress == check.IPAddress)
                        {
                            check.ErrorIP = true;
                            cont.ErrorIP = true;
                            // Stops after the first match for this row; any further duplicates are
                            // flagged when their own turn in the outer loop comes.
                            break;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Recieves the properties which are changed from the Discovery Descriptor and sets them to the corresponding entry in the list.
        /// </summary>
        /// <param name="sender">Should be the discovery descriptor</param>
        /// <param name="e">The property that was changed and should be replaced in the entry.</param>
        public void EntityViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The cast throws InvalidCastException if the sender is not a DiscoveryReplyPacket; in
            // this class the handler is only attached to such packets.
            DiscoveryReplyPacket descriptor = (DiscoveryReplyPacket)sender;//This should be the Discover Descriptor that called the changed service.
            ControllerInformation contInfo = FindEntryFromDescriptor(descriptor);
            if (contInfo != null)
            {
                contInfo.UpdateFromDiscoveryReplyPacket(descriptor, true);
            }
        }

        //Takes in the Discovery Descriptor and compares it to the MAC Address of each entry until it finds a match.
        private ControllerInformation FindEntryFromDescriptor(DiscoveryReplyPacket descNew)
        {
            foreach (ControllerInformation contEntry in _controllerList)
            {
                if (contEntry.MACAddress == descNew.ContDiscoverInfo.macAddress.Text)
                {
                    return contEntry;
                }
            }
            return null;//return null if we can't find a match
        }

        /// <summary>
        /// Builds a fresh network interface service on each call and hooks the interface handler to
        /// it before enabling both services, then restarts the USB timer that StopDiscovery
        /// stopped.
        /// </summary>
        public void StartDiscovery(bool resetServiceList = false)
        {
            _NetworkNeighborhoodDiscoveryService = new NetworkNeighborhoodDiscoveryService();
            _NetworkNeighborhoodDiscoveryService.NetworkInterfaces.CollectionChangedBulk += NetworkInterfaces_CollectionChangedBulk;

            _SensorNeighborhoodDiscoveryService.IsEnabled = true;
            _NetworkNeighborhoodDiscoveryService.IsEnabled = true;

            UpdateDiscoveryStatus(true);   // Start

            //Reset the list if that was what was asked for.
            if (resetServiceList)
            {
                InitializeList();
            }

            _UpdateIntervalTimer.Start();
        }

        /// <summary>
        /// Hands the whole interface collection to the sensor service and picks the first interface
        /// only when nothing is selected yet, so a user's selection survives later interface
        /// changes.
        /// </summary>
        private void NetworkInterfaces_CollectionChangedBulk(object sender, NotifyCollectionChangedEventArgs e)
        {
            _SensorNeighborhoodDiscoveryService.SelectedNetworkInterfaces = _NetworkNeighborhoodDiscoveryService.NetworkInterfaces;
            if (this.SelectedNetworkInterface == null && this.NetworkInterfaces.Count() > 0)
            {
                SelectedNetworkInterface = this.NetworkInterfaces.First();
            }

            RaisePropertyChanged(() => NetworkInterfaces);
        }

        /// <summary>
        /// Reads back from the sensor service, so it shows exactly the collection the interface
        /// handler last assigned.
        /// </summary>
        public IEnumerable<NetworkInterface> NetworkInterfaces
        {
            get
            {
                return _SensorNeighborhoodDiscoveryService.SelectedNetworkInterfaces;
            }
        }

        public NetworkInterface SelectedNetworkInterface
        {
            get { return _selectedNetworkInterface; }
            set { Set(() => SelectedNetworkInterface, ref _selectedNetworkInterface, value); }
        }
        
        //Property for the selected TCP stream type
        public TCPStreamType TcpStreamTypeValue
        {
            get { return _tcpStreamTypeValue; }
            set { Set(() => TcpStreamTypeValue, ref _tcpStreamTypeValue, value); }
        }

        //Property for the TCP stream options-Command, Websocket, Webinspect
        public IEnumerable<TCPStreamType> TcpStreamTypesValues
        {
            // Distinct drops repeated numeric values, which GetValues returns once per name when
            // two names share a value.
            get { return Enum.GetValues(typeof(TCPStreamType)).Cast<TCPStreamType>().Distinct(); }
        }

        public void InitializeList()
        {
        }

        /// <summary>
        /// Runs its bookkeeping on every set, even when the value does not change: the outgoing row
        /// keeps the current stream type and the details panel collapses.
        /// </summary>
        public ControllerInformation SelectedController
        {
            get { return _selectedController; }
            set
            {
                //if the ControllerDetails is open and the selection changed, close the panel
                if (_selectedController != null)
                {
                    _selectedController.TCPStreamTypeValue = this.TcpStreamTypeValue;//save TCP option so it stays selected in UI
                    OpenControllerDetails = DataGridRowDetailsVisibilityMode.Collapsed;
                }
                Set(()=>SelectedController, ref _selectedController, value);
            }
        }

        /// <summary>
        /// Marks every row Unavailable at the start of a connection; with lockAll each row is also
        /// locked, and UpdateControllerConnectionEnabling is what unlocks them.
        /// </summary>
        private void DisableAllConnectButtons(bool lockAll = false)
        {
            foreach (ControllerInformation Cont in _controllerList)
            {
                Cont.SetConnectionState(ConnectionStatus.Unavailable, false);
                if (lockAll)
                {
                    Cont.LockConnectionState = true;
                }
            }
        }

        /// <summary>
        /// With a connected row, every other row becomes Unavailable. Without one, manual rows
        /// become Available and every row is unlocked; discovered rows keep whatever state they
        /// already had.
        /// </summary>
        private void UpdateControllerConnectionEnabling()
        {
            //If we're still connected, disable the connect buttons on the other entries:
            ControllerInformation connectedControllerInfo = GetConnectedControllerInfo();
            if (connectedControllerInfo != null)
            {
                foreach (ControllerInformation contInfo in _controllerList)
                {
                    if (contInfo != connectedControllerInfo)
                    {
                        contInfo.SetConnectionState(ConnectionStatus.Unavailable, true);
                    }
                }
            }
            else
            {
                //Enable the Connect button of manual entries and unlock all entries
                foreach (ControllerInformation contInfo in _controllerList)
                {
                    if (contInfo.IsManual)
                    {
                        contInfo.SetConnectionState(ConnectionStatus.Available, true);
                    }
                    contInfo.LockConnectionState = false;
                }
            }
        }

        /// <summary>
        /// Returns null whenever no device is open, even if a row still shows Connected. Otherwise
        /// it returns the first row whose state equals Connected as an int.
        /// </summary>
        public ControllerInformation GetConnectedControllerInfo()
        {
            if (RootVM.DeviceVM.Device != null)
            {
                foreach (ControllerInformation contInfo in _controllerList)
                {
                    if (contInfo.ConnectionState == (int)ConnectionStatus.Connected)
                    {
                        return contInfo;
                    }
                }
            }
            return null;
        }

        public DataGridRowDetailsVisibilityMode OpenControllerDetails
        {
            get { return _OpenControllerDetails; }
            set { Set(() => OpenControllerDetails, ref _OpenControllerDetails, value); }
        }

        /// <summary>
        /// Leaves the status text unchanged; StopOrRestartDiscovery updates it separately, while
        /// Close calls this without doing so.
        /// </summary>
        public void StopDiscovery()
        {
            // Stop the broadcast discovery
            _SensorNeighborhoodDiscoveryService.IsEnabled = false;
            _NetworkNeighborhoodDiscoveryService.IsEnabled = false;
            _UpdateIntervalTimer.Stop();
        }

        public string StopDiscoveryStatus
        {
            get { return _stopDiscoveryStatus; }
            set { Set(() => StopDiscoveryStatus, ref _stopDiscoveryStatus, value);}
        }

        /// <summary>
        /// Only sets the button text and notifies IsRunning; it does not change any service state.
        /// </summary>
        private void UpdateDiscoveryStatus(bool start)
        {
            if (start)
            {   // Update button controls and function
                StopDiscoveryStatus = "Pause Discovery";
            }
            else
            {
                StopDiscoveryStatus = "Restart Discovery";
            }
            RaisePropertyChanged(() => IsRunning);
        }

        /// <summary>
        /// Chooses the action from the sensor service's IsEnabled, the same value IsRunning
        /// exposes, so the button text and the action agree.
        /// </summary>
        public void StopOrRestartDiscovery()
        {
            if (_SensorNeighborhoodDiscoveryService.IsEnabled)
            {
                StopDiscovery();
                UpdateDiscoveryStatus(false);
            }
            else
            {
                StartDiscovery(false);
                UpdateDiscoveryStatus(true);
            }
        }

        public string ManualAddress
        {
            get { return _ManualAddress; }
            set { Set(() => ManualAddress, ref _ManualAddress, value); }
        }
        public bool ShowConnectingProgress
        {
            get { return _ShowConnectingProgress; }
            set { Set(() => ShowConnectingProgress, ref _ShowConnectingProgress, value); }
        }

        /// <summary>
        /// The equality guard skips Set, and with it change notification, on the repeated timer
        /// writes of the same value.
        /// </summary>
        public bool ActiveUsbConnection
        {
            get { return _ActiveUsbConnection; }
            set 
            {
                if (_ActiveUsbConnection != value)
                {
                    Set(() => ActiveUsbConnection, ref _ActiveUsbConnection, value);
                }
            }
        }

        public int ProgressValue
        {
            get { return _progressValue; }
            set { Set(() => ProgressValue, ref _progressValue, value); }
        }

        public string ProgressTextValue
        {
            get { return _progressTextValue; }
            set { Set(() => ProgressTextValue, ref _progressTextValue, value); }
        }

        #region Connection

        /// <summary>
        /// Calls an async void method, so the command returns at the first await and any later
        /// exception surfaces through the dispatcher rather than to the caller.
        /// </summary>
        public void ConnectController()
        {
            StartConnectingToController();
        }

        //Checks the controller info, to see if it was in a bad state before this connection attempt.
        //If the controller was in a strange state before, we should request the client perform a hardware reset.
        public bool SystemResetNeeded(ControllerInformation contInfo)
        {
            if (contInfo == null)
            {
                return false;
            }

            switch (contInfo.ControllerStateValue)
            {
                case SafetyControllerState.System_Lockout:
                case SafetyControllerState.System_Lockout_Local:
                case SafetyControllerState.PciConnectionLost:
                    return true;
            }

            return false;
        }

        //Removes a manually added entry from the list.  Attempts to remove a discovered entry are ignored.
        public void RemoveControllerList(ControllerInformation contInfo)
        {
            foreach (ControllerInformation entry in ControllerList)
            {
                if ((entry == contInfo) && entry.IsManual)
                {
                    ControllerList.Remove(entry);
                    RaisePropertyChanged(() => ControllerList);
                    CheckDuplicateIp();
                    break;
                }
            }
        }

        //Look up to see if an entry is from the controller list, and if it's an entry that was manually added.
        public bool IsItemManualEntryInControllerList(ControllerInformation contInfo)
        {
            foreach (ControllerInformation entry in ControllerList)
            {
                if (entry == contInfo)
                {
                    return entry.IsManual;
                }
            }
            return false;
        }

        public bool ConnectionActive
        {
            get { return _connectionActive; }
            set { Set(() => ConnectionActive, ref _connectionActive, value); }
        }

        public bool PCIConnectionInProgress
        {
            get { return _PCIConnectionInProgress;}
        }

        /// <summary>
        /// Refuses to start while any device is open: a non-Ethernet device gives one message, and
        /// an Ethernet one gives a message naming the connected row when one is found. After that
        /// it locks all rows and opens the device on a worker thread.
        /// </summary>
        public async void StartConnectingToController()
        {
            if (!RootVM.DeviceVM.IsEthernetConnection() && RootVM.DeviceVM.Device != null)
            {
                MessageBox.Show(GetTranslatedString(TextKey.AnotherDeviceIsAlreadyOpen, RootVM.CurrentLanguage));
                return;
            }
            else if (RootVM.DeviceVM.IsEthernetConnection() && RootVM.DeviceVM.Device != null)
            {
                ControllerInformation currentCont = GetConnectedControllerInfo();
                if (currentCont != null)
                {
                    string part1 = GetTranslatedString(TextKey.AnotherControllerIsAlreadyOpen, RootVM.CurrentLanguage);
                    string part2 = GetTranslatedString(TextKey.OnlyOneControllerCanBeOpen, RootVM.CurrentLanguage);
                    MessageBox.Show(part1 + " " + currentCont.Name + "\" (IP " + currentCont.IPAddress + ")" + "\n\n" + part2);
                }
                else
                {
                    string part1 = GetTranslatedString(TextKey.AnotherControllerIsAlreadyOpen, RootVM.CurrentLanguage);
                    string part2 = GetTranslatedString(TextKey.OnlyOneControllerCanBeOpen, RootVM.CurrentLanguage);
                    MessageBox.Show(part1 + "\n\n" + part2);
                }

                return;
            }

            ConnectionActive = true;
            _PCIConnectionInProgress = true;
            // Locking every row before the await keeps a second connect from starting while this
            // one is pending.
            DisableAllConnectButtons(true);

            // Progress<T> is created on the UI thread, so Progress_ProgressChanged runs there even
            // though reports come from the worker task.
            Progress<ProgressReportArg> progress = new Progress<ProgressReportArg>();
            progress.ProgressChanged += Progress_ProgressChanged;

            //The result can be referenced if there was a specific failure reason.
            DeviceManagerVM.NetworkConnectionResult faultVal = DeviceManagerVM.NetworkConnectionResult.CONNECT_SUCCESS;
            // A non-null return means the device opened.
            if (await Task.Run(() => RootVM.DeviceVM.CreateNetworkDeviceInstance(SelectedController, _tcpStreamTypeValue, progress, out faultVal)) != null)
            {
                SelectedController.SetConnectionState(ConnectionStatus.Connected, true);
                if (SelectedController.IsManual)
                {
                    //Update addresses we may not have picked up in discovery:
                    SelectedController.MACAddress = RootVM.DeviceVM.Device.NetworkProperties.EthernetSettings.MacAddress.ToString();
                    SelectedController.SubnetMask = RootVM.DeviceVM.Device.NetworkProperties.EthernetSettings.SubnetMask.Text;

                    SelectedController.Name = RootVM.DeviceVM.Device.NetworkProperties.EthernetSettings.ControllerName;
                }
                
                ProgressReset();
                StopDiscovery();
                Close();
                RootVM.WindowTitleSet(null, null);

            }
            else
            {
                // The disabled-CVE/LVE result has its own warning; every other failure gets the
                // generic could-not-open message.
                if (faultVal == DeviceManagerVM.NetworkConnectionResult.CONNECT_BLOCKED_CVE_LVE_DISABLED)
                {
                    MessageBox.Show(GetTranslatedString(TextKey.CVELVEDisablePortChangeAttemptedWarning, RootVM.CurrentLanguage));
                }
                else
                {
                    MessageBox.Show(GetTranslatedString(TextKey.CouldNotOpenController, RootVM.CurrentLanguage));
                }

                SelectedController.SetConnectionState(ConnectionStatus.Available, true);
                ProgressReset();
                // On failure, Ethernet-only toolbar options and system reset are switched off,
                // since no controller is open.
                RootVM.AllowToolBarEthernetOnlyOptions = false;
                RootVM.AllowSystemReset = false;
                RootVM.WindowTitleSet(null, null);
                ConnectionActive = false;
            }

            // Runs after success or failure, so rows locked at the start are released or set
            // against the new connection.
            UpdateControllerConnectionEnabling();
            _PCIConnectionInProgress = false;
            ProgressValue = 0;
        }

        private void ProgressReset()
        {
            ProgressTextValue = "";
            ProgressValue = 0;
            ShowConnectingProgress = false;
        }

        // Handle Progress report
        private void Progress_ProgressChanged(object sender, ProgressReportArg e)
        {
            if (e.PercentageComplete >= 0)
            {   // Report Progress if available
                ProgressValue = e.PercentageComplete;
            }
            
            // Reports startup status
            ProgressTextValue = e.LastStatus; //Updates the Connecting text based on progress.
            ShowConnectingProgress = true;
        }

        /// <summary>
        /// Awaits closing the live monitor before dropping the device, then releases the selected
        /// row and recomputes which rows may connect.
        /// </summary>
        public async void DisconnectController()
        {
            await RootVM.DeviceVM.CloseActiveLiveMonitor();
            ConnectionActive = false;
            RootVM.DeviceVM.DisconnectDeviceInstance();
            SelectedController.SetConnectionState(ConnectionStatus.Available, false);
            RootVM.AllowToolBarEthernetOnlyOptions = false;
            RootVM.WindowTitleSet(null, null);
            UpdateControllerConnectionEnabling();

        }

        /// <summary>
        /// Anything other than Collapsed, including Visible, toggles back to Collapsed.
        /// </summary>
        public void ShowListDetails()
        {
            if (OpenControllerDetails == DataGridRowDetailsVisibilityMode.Collapsed)
            {
                OpenControllerDetails = DataGridRowDetailsVisibilityMode.VisibleWhenSelected;
            }
            else
            {
                OpenControllerDetails = DataGridRowDetailsVisibilityMode.Collapsed;
            }
        }

        public void SetIPAddress()
        {

        }

        #endregion

        #region Button Commands

        // Bind to the OK Button
        public StandardCommand OkCommand
        {
            get
            {
                if (_okCommand == null)
                {
                    _okCommand = new StandardCommand(Close);
                    _okCommand.Label = TextVM.FromTextKey(TextKey.OKButtonText);
                }
                return _okCommand;
            }
        }

        /// <summary>
        /// Returning OkCommand routes the window's close or cancel through the same Close path as
        /// OK.
        /// </summary>
        public override ICommand CancelCloseCommand
        {
            get
            {
                return OkCommand; //ok button is also considered as the close button
            }
        }
        /// <summary>
        /// Settings are saved here, which persists the ManualIPBox value written by ManualAddEntry.
        /// The toolbar and reset flags are set before base.Close so they reflect the connection
        /// that remains open.
        /// </summary>
        private void Close()
        {
            StopDiscovery();
            CALVAVO.ViewModel.Properties.Settings.Default.Save();//Save the manual entry IP
            RootVM.AllowToolBarEthernetOnlyOptions = RootVM.DeviceVM.IsEthernetConnection();
            CheckSystemReset();
            base.Close();
        }

        // changed the close button behavior to verify the Ethernet connection remains active
        private void CheckSystemReset()
        {
            ControllerInformation ContInfo = GetConnectedControllerInfo();
            if (RootVM.DeviceVM.IsEthernetConnection() && SystemResetNeeded(ContInfo))
            {
                RootVM.AllowSystemReset = true;
            }
            else
            {
                RootVM.AllowSystemReset = false;
            }
        }

        // Bind to the Add Manual Entry button
        public StandardCommand ManualAddEntryCommand
        {
            get
            {
                if (_manualAddEntryCommand == null)
                {
                    _manualAddEntryCommand = new StandardCommand(ManualAddEntry);
                }
                return _manualAddEntryCommand;
            }
        }

        // Bind to the Connect button in the table
        public StandardCommand ConnectCommand
        {
            get
            {
                if (_connectCommand == null)
                {
                    _connectCommand = new StandardCommand(ConnectController);
                }

                return _connectCommand;
            }
        }

        // Bind to the Disconnect button in the table
        public StandardCommand DisconnectCommand
        {
            get
            {
                if (_disconnectCommand == null)
                {
                    _disconnectCommand = new StandardCommand(DisconnectController);
                }

                return _disconnectCommand;
            }
        }

        // Bind to the Show Details button in the table
        public StandardCommand ShowListDetailsCommand
        {
            get
            {
                if (_ShowListDetailsCommand == null)
                {
                    _ShowListDetailsCommand = new StandardCommand(ShowListDetails);
                }

                return _ShowListDetailsCommand;
            }
        }

        // Bind to the Send LED button in the table
        public StandardCommand<string> SendFlashLedCommand
        {
            get
            {
                if (_SendFlashLedCommand == null)
                {
                    _SendFlashLedCommand = new StandardCommand<string>(SendFlashLed);
                }

                return _SendFlashLedCommand;
            }
        }

        //Handles either sending out a Discovery packet, or flashing the selected controller. Passing in the MAC address is needed for sending the discovery packet.
        private void SendFlashLed(string MACAddress)
        {
            if (SelectedController.IsManual)
            {
                if (RootVM.DeviceVM.Device != null)
                {
                    RootVM.DeviceVM.Device.FlashControllerLed();
                }
            }
            else
            {
                //Send a manual broadcast for that specific MAC address.
                MACAddress = MACAddress.ToUpper();
                _SensorNeighborhoodDiscoveryService.SendFlashLed(MACAddress);
            }
        }

        // Bind to the Pause Discovery button
        public StandardCommand PauseDiscoveryCommand
        {
            get
            {
                if (_pauseDiscoveryCommand == null)
                {
                    _pauseDiscoveryCommand = new StandardCommand(StopOrRestartDiscovery);
                }
                return _pauseDiscoveryCommand;
            }
        }
        /// <summary>
        /// Exits silently at ten entries and after a failed validation, which shows its own message
        /// box. The new row is Available with placeholder fields, and the address is stored in
        /// settings, to be persisted when the dialog closes.
        /// </summary>
        private void ManualAddEntry()
        {
            if (numManualEntries >= MAX_MANUAL_ENTRIES)
            {   //prevent adding too many
                return;
            }
            if (!ValidateIPAddressFormat(_ManualAddress))
            {
                return;
            }
            numManualEntries++;

            // The status text is looked up in the current language under the first key of
            // PciConnectionStateKeys.
            ControllerList.Add(new ControllerInformation() { Name = "Unknown (Manual Entry" + numManualEntries.ToString() + ")", Status = ConnectionStatus.Available, 
                Connection = ConnectionType.Network, IPAddress = _ManualAddress, SubnetMask = "Unknown", 
                MACAddress = "Unknown", FirmwareVersion = "Unknown", PciConnectionStateValue = PciConnectionState.Manual, 
                PciConnectionStateStr = (string)CALVAVO.Language.Translations.Current[RootVM.CurrentLanguage][ControllerInformation.PciConnectionStateKeys[0]],
                IsManual = true});
            UpdateControllerConnectionEnabling();
            
            RaisePropertyChanged(() => ControllerList);

            CALVAVO.ViewModel.Properties.Settings.Default.ManualIPBox = _ManualAddress; //Save the form value

            CheckDuplicateIp();
        }

        #region VALIDATE_IP_ADDRESS
        public static bool ValidateIPAddressFormat(string IP)
        {
            string[] parts = IP.Split('.');
            if (parts.Length != 4)
            {//Must only have 3 periods
                MessageBox.Show(ViewModelBase.GetTranslatedString(CALVAVO.Language.TextKey.IPAddressNotValid, null),
                    ViewModelBase.GetTranslatedString(CALVAVO.Language.TextKey.APPLICATION_NAME, null),
                    MessageBoxButton.OK);
                return false;
            }

            foreach (string part in parts)
            {
                if (part == "")
                {//One of the parts was empty
                    MessageBox.Show(ViewModelBase.GetTranslatedString(CALVAVO.Language.TextKey.IPAddressNotValid, null),
                    ViewModelBase.GetTranslatedString(CALVAVO.Language.TextKey.APPLICATION_NAME, null),
                    MessageBoxButton.OK);
                    return false;
                }
            }
            
            for (int i = 0; i < 4; i++)
            {
                int partnum;
                if (!int.TryParse(parts[i], out partnum))
                {//One of the parts was not a number
                    MessageBox.Show(ViewModelBase.GetTranslatedString(CALVAVO.Language.TextKey.IPAddressNotValid, null),
                        ViewModelBase.GetTranslatedString(CALVAVO.Language.TextKey.APPLICATION_NAME, null),
                        MessageBoxButton.OK);
                    return false;
                }
                if (partnum < 0 || partnum > 255)
                {//Out of range exiting on the 0-255
                    MessageBox.Show(ViewModelBase.GetTranslatedString(CALVAVO.Language.TextKey.IPOctetOutsideOfTheValidRange, null),
                        ViewModelBase.GetTranslatedString(CALVAVO.Language.TextKey.APPLICATION_NAME, null),
                        MessageBoxButton.OK);
                    return false;
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Adds a sample row with a fixed IP and MAC, numbered by numLabel, so two adds give
        /// "Safety Live Controller1" and "Safety Live Controller2".
        /// </summary>
        public void TestAdd()
        {
            numLabel++;

            ControllerList.Add(new ControllerInformation() { Name = "Safety Live Controller" + numLabel.ToString(), Status = ConnectionStatus.Available, 
                Connection = ConnectionType.Network, IPAddress = "192.168.0.128", SubnetMask = "255.255.255.0", MACAddress = "00:23:d9:00:50:00", FirmwareVersion = "No"});

            RaisePropertyChanged(() => ControllerList);
        }

        /// <summary>
        /// Removes the last row, whatever its origin, manual or discovered.
        /// </summary>
        public void TestDel()
        {
            ControllerList.RemoveAt(ControllerList.Count - 1);
            RaisePropertyChanged(() => ControllerList);
        }

        /// <summary>
        /// Renames the last row using the current numLabel and marks it Unavailable.
        /// </summary>
        public void TestChange()
        {
            ControllerInformation Entry = ControllerList.ElementAt(ControllerList.Count - 1);
            Entry.Name = "Testing" + numLabel.ToString();
            Entry.SetConnectionState(ConnectionStatus.Unavailable, false);
            
        }

        /// <summary>
        /// Like the other commands here, created on first access and cached.
        /// </summary>
        public StandardCommand TestAddCommand
        {
            get
            {
                if (_testAddCommand == null)
                {
                    _testAddCommand = new StandardCommand(TestAdd);
                }

                return _testAddCommand;
            }
        }

        public StandardCommand TestDelCommand
        {
            get
            {
                if (_testDelCommand == null)
                {
                    _testDelCommand = new StandardCommand(TestDel);
                }

                return _testDelCommand;
            }
        }

        public StandardCommand TestChangeCommand
        {
            get
            {
                if (_testChangeCommand == null)
                {
                    _testChangeCommand = new StandardCommand(TestChange);
                }

                return _testChangeCommand;
            }
        }

        #endregion
    }
}
