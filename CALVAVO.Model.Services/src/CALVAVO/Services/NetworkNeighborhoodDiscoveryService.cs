/*
 * Keeps a bindable list of this machine's network adapters in step with what the operating system
 * reports. A dispatcher timer, switched on and off through IsEnabled, calls Refresh on each tick.
 * Refresh matches adapters by Id against the inner collection: it removes vanished ones, copies
 * fresh values onto survivors through UpdateNetworkInterfaceProperties, and builds and adds new
 * ones. Consumers see only the filtered read-only view, which holds adapters with a non-zero MAC
 * address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using CALVAVO.Common.Collections;
using CALVAVO.Model;
using CALVAVO.Networking2;
using log4net;
using GalaSoft.MvvmLight;
using NetworkInterface = CALVAVO.Networking2.NetworkInterface;


namespace CALVAVO.Services
{
    public class NetworkNeighborhoodDiscoveryService
    {

        #region LOCAL DATA

        readonly DispatcherTimer _RefreshTimer = new DispatcherTimer();
        bool _IsEnabled;
        /// <summary>
        /// Unfiltered set of every adapter found by the last Refresh; it is the only collection
        /// Refresh edits directly.
        /// </summary>
        readonly BulkObservableCollection<NetworkInterface> _NetworkInterfaces;
        /// <summary>
        /// Filtered copy of _NetworkInterfaces built with FilterNetworkInterfaces as its predicate;
        /// NetworkInterfaces exposes it read-only.
        /// </summary>
        readonly FilteredBulkObservableCollection2<NetworkInterface> _Filtered;
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public static readonly int DEFAULT_UPDATE_INTERVAL_MSEC = 5000;
        #endregion

        #region CONSTRUCTION

        public NetworkNeighborhoodDiscoveryService()
        {
            _NetworkInterfaces = new BulkObservableCollection<NetworkInterface>();
            _Filtered = _NetworkInterfaces.CreateFilteredCopyOnPropertyChanged(FilterNetworkInterfaces);

            // The 50 ms interval lasts only until the first tick, which resets it to
            // DEFAULT_UPDATE_INTERVAL_MSEC. The timer is not started here, so nothing runs until
            // IsEnabled becomes true.
            _RefreshTimer.Interval = new TimeSpan(0, 0, 0, 0, 50);
            _RefreshTimer.Tick += OnRefreshTimerElapsed;

        }

        #endregion

        #region EVENT HANDLERS

        private void OnRefreshTimerElapsed(object sender, EventArgs e)
        {
            using (new CALVAVO.Model.ScopeServer.ScopeSentinel(CALVAVO.Model.ScopeServer.Scope.Timers.NetworkNeighborhoodRefreshTimer, true))
            {
                // Stopping first keeps the timer from counting while Refresh runs, so the next
                // 5000 ms wait is measured from the end of this refresh.
                _RefreshTimer.Stop();

                Refresh();

                //
                // Adjust the timer back to the default length, in case it was changed to shorter duration during other operations
                //
                _RefreshTimer.Interval = new TimeSpan(0, 0, 0, 0, DEFAULT_UPDATE_INTERVAL_MSEC);
                _RefreshTimer.Start();
            }
        }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Keeps an adapter only when its MAC address has at least one non-zero byte; a null MAC,
        /// or one whose bytes are all zero, is left out of the view.
        /// </summary>
        private bool FilterNetworkInterfaces (NetworkInterface ni)
        {
            if (ni.MACAddress != null) 
                return ni.MACAddress.AddressBytes.Any(b => b != 0);
            return false;
        }

        #endregion

        #region PUBLIC PROPERTIES

        public ReadOnlyBulkObservableCollection<NetworkInterface> NetworkInterfaces { get { return _Filtered.AsReadOnly(); } }

        /// <summary>
        /// Reconciles by Id in three passes. For example, if ids A and C are held and A and B are
        /// discovered, C is removed, A is updated in place, and B is created and added. Removing
        /// first means the update pass walks only survivors. Updating before adding means new
        /// adapters are filled in once, when they are created.
        /// </summary>
        public IEnumerable<NetworkInterface> Refresh()
        {
            // find the current network interfacess
            List<System.Net.NetworkInformation.NetworkInterface> discovered = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces().ToList();

            List<string> discoveredIds = discovered.Select(ni => ni.Id).ToList();
            Log.DebugFormat("discovered ids: {0}", string.Join(", ", discoveredIds));

            //
            // Remove network interfaces no longer discovered
            //
            List<NetworkInterface> remove = _NetworkInterfaces.Where(ni => !discoveredIds.Contains(ni.Id)).ToList();

            if (remove.Any())
            {
                Log.DebugFormat("remove: {0}", string.Join(", ", remove.Select(ni => ni.Id)));
                _NetworkInterfaces.RemoveRange(remove);
            }

            //
            // Update existing network interfaces in the collection
            //
            foreach (NetworkInterface ni in _NetworkInterfaces)
            {
                // The removal pass already dropped every item without a match, so di is found for
                // each item here.
                System.Net.NetworkInformation.NetworkInterface di = discovered.FirstOrDefault(d => d.Id == ni.Id);
                if (di != null)
                {
                    UpdateNetworkInterfaceProperties(ni, di);
                }
            }

            //
            // Add discovered network interfaces not already in the collection
            //
            List<System.Net.NetworkInformation.NetworkInterface> add = discovered.Where(di => !_NetworkInterfaces.Any(ni => ni.Id == di.Id)).ToList();

            if (add.Any())
            {
                Log.DebugFormat("add: {0}", string.Join(", ", add.Select(ni => ni.Id)));
                List<NetworkInterface> list = add.Select(di =>
                {
                    var ni = new NetworkInterface(di.Id);
                    UpdateNetworkInterfaceProperties(ni, di);
                    return ni;
                }).ToList();
                _NetworkInterfaces.AddRange(list);
            }

            return NetworkInterfaces;
        }

        /// <summary>
        /// Requires both arguments and equal Ids, and throws otherwise. The MAC becomes null when
        /// the address is missing, equals PhysicalAddress.None or has no bytes. Gateway, IP address
        /// and mask each take the first IPv4 entry. The address and the mask pass the same filters,
        /// so both come from the same unicast entry.
        /// </summary>
        public static void UpdateNetworkInterfaceProperties(NetworkInterface ni, System.Net.NetworkInformation.NetworkInterface other)
        {
            if (ni == null) throw new ArgumentNullException("ni");
            if (other == null) throw new ArgumentNullException("other");

            if (ni.Id != other.Id) throw new ArgumentException("network interface id's must match");

            ni.Name = other.Name;
            ni.Description = other.Description;
            ni.Type = other.NetworkInterfaceType;

            // A status other than Up is written before the addresses are copied and is written
            // again at the end. Up is written only at the end, after the address properties are
            // already current.
            if (other.OperationalStatus != OperationalStatus.Up)
            {
                ni.OperationalStatus = other.OperationalStatus;
            }

            System.Net.NetworkInformation.PhysicalAddress physicalAddress = other.GetPhysicalAddress();
            ni.MACAddress =
                physicalAddress == null ? null :
                physicalAddress.Equals(System.Net.NetworkInformation.PhysicalAddress.None) ? null :
                physicalAddress.GetAddressBytes().Length == 0 ? null :
                new MACAddress(physicalAddress.GetAddressBytes());

            IPInterfaceProperties props = other.GetIPProperties();
            ni.Gateway = props.GatewayAddresses
                .Where(ip => ip.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(ip => new IPv4Address(ip.Address)).FirstOrDefault();
            ni.IPAddress = props.UnicastAddresses
                .Where(info => info != null)
                .Where(info => info.Address != null)
                .Where(info => info.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(info => new IPv4Address(info.Address)).FirstOrDefault();
            ni.SubnetMask = props.UnicastAddresses
                .Where(info => info != null)
                .Where(info => info.Address != null)
                .Where(info => info.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(info => new IPv4Address(info.IPv4Mask)).FirstOrDefault();

            ni.Dns = props.DnsSuffix;
            ni.OperationalStatus = other.OperationalStatus;
        }

        /// <summary>
        /// Setting true starts the timer with whatever interval it holds: 50 ms the first time, and
        /// 5000 ms once any tick has run. Setting false stops it, and setting the current value
        /// does nothing.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return this._IsEnabled;
            }
            set
            {
                if (this._IsEnabled != value)
                {
                    this._IsEnabled = value;
                    if(_IsEnabled == false && _RefreshTimer.IsEnabled == true)
                    {
                        _RefreshTimer.Stop();
                    }
                    else if(IsEnabled == true)
                    {
                        _RefreshTimer.Start();
                    }
                }
            }
        }

        #endregion
    }


}
