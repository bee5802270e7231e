/*
 * Keeps a list of Windows serial ports that belong to one device family and rebuilds it from WMI.
 * Two event watchers, one for creation and one for deletion of Win32_SerialPort instances, both
 * call UpdateDeviceList. That method re-queries every port and replaces the shared collection
 * under a lock. StartService starts both watchers and runs one scan, and StopService stops them
 * and empties the list. Subclasses supply the name fragment used for matching.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Management;
using CALVAVO.GaldeNo;
using CALVAVO.Common.Collections;

namespace CALVAVO.Model.Services
{
    public class SerialPortListenerService : BaseService
    {
        #region Private Fields

        private readonly string _IdentificationID               = null;
        /// <summary>
        /// This is compared against the upper-cased PnP device id, so it has to stay in upper case
        /// to match.
        /// </summary>
        private readonly string _DeviceId                       = "VID_2640&PID_0050"; 

        private ManagementEventWatcher _CreationEventWatcher    = null;
        private ManagementEventWatcher _DeletionEventWatcher    = null;

        private EventArrivedEventHandler _CreationEventHandler  = null;
        private EventArrivedEventHandler _DeletionEventHandler  = null;

        private BulkObservableCollection<SerialPortInstance> _Instances = new BulkObservableCollection<SerialPortInstance>();
        private readonly object _InstancesLock = new object();

        #endregion Private Fields

        #region Public Constructors

        protected SerialPortListenerService(string identificationID) : base(ServiceType.LISTENER_SERIAL_PORT)
        {
            _IdentificationID = identificationID;

            // In this WQL event query, WMI checks for new Win32_SerialPort instances every 2
            // seconds, so a newly plugged port may show up that long after it appears.
            _CreationEventWatcher               = new ManagementEventWatcher("SELECT * FROM __InstanceCreationEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_SerialPort'");
            _CreationEventWatcher.Options.Timeout = new TimeSpan(0, 0, 5);
            _CreationEventHandler               = new EventArrivedEventHandler(CreationEventReceived);
            _CreationEventWatcher.EventArrived += _CreationEventHandler;

            _DeletionEventWatcher               = new ManagementEventWatcher("SELECT * FROM __InstanceDeletionEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_SerialPort'");
            _DeletionEventWatcher.Options.Timeout = new TimeSpan(0, 0, 5);
            _DeletionEventHandler               = new EventArrivedEventHandler(DeletionEventReceived);
            _DeletionEventWatcher.EventArrived += _DeletionEventHandler;
        }

        #endregion Public Constructors

        #region Private Methods

        private void UpdateDeviceList()
        {
            // Matches are gathered outside the lock, so the WMI query does not hold up other
            // rescans or StopService.
            List<SerialPortInstance> newDevices = new List<SerialPortInstance>();

            ManagementClass win32SerialPorts = new ManagementClass("Win32_SerialPort");            
            foreach (ManagementObject instance in win32SerialPorts.GetInstances())
            {
                // A port is kept if its name contains the identification text or if its PnP id
                // contains the fixed device id. The name check upper-cases both sides, so it
                // ignores case. For example, a port named "Expandable Safety Controller XM
                // Programmer (COM4)" matches on its name alone.
                if (instance["name"].ToString().ToUpper().Contains(_IdentificationID.ToUpper()) || instance["pnpdeviceid"].ToString().ToUpper().Contains(_DeviceId))
                {
                    newDevices.Add(new SerialPortInstance(instance["name"].ToString(), instance["deviceid"].ToString()));
                }
            }
            // Clear then AddRange replaces the contents in two steps; observers can briefly see an
            // empty list. Rescans from the two watchers' threads take turns.
            lock (_InstancesLock)
            {
                _Instances.Clear();
                _Instances.AddRange(newDevices);
            }
        }

        private void CreationEventReceived(object sender, EventArrivedEventArgs e)
        {
            UpdateDeviceList();
        }

        private void DeletionEventReceived(object sender, EventArrivedEventArgs e)
        {
            UpdateDeviceList();
        }

        #endregion Private Methods

        #region Public Methods

        public void StartService()
        {
            if (IsServiceRunning == false)
            {
                // The watchers start before the first scan, so a port added or removed while that
                // scan runs still triggers a rescan.
                _CreationEventWatcher.Start();
                _DeletionEventWatcher.Start();
                UpdateDeviceList();

                IsServiceRunning = true;
            }
        }

        public void StopService()
        {
            if (IsServiceRunning == true)
            {
                _CreationEventWatcher.Stop();
                _DeletionEventWatcher.Stop();
                // The lock stops this clear from interleaving with a rescan started by a watcher
                // event that is already in flight.
                lock (_InstancesLock)
                {
                    _Instances.Clear();
                }

                IsServiceRunning = false;
            }
        }
        #endregion Public Methods

        #region Public Properties
        public ReadOnlyBulkObservableCollection<SerialPortInstance> Instances { get { return _Instances.AsReadOnly(); } }

        #endregion Public Properties
    }
}
