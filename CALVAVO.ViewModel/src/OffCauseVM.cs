/*
 * Backs a tab view of safety output trackers for a functional monitor. The parameterless
 * constructor registers for messenger messages about device state, control mode, up time and
 * lockout log records, and copies each one into a bindable property. When a device state message
 * turns monitoring on, it builds one OffCauseOutputTrackerVM per safety output tracker of the
 * supplied monitor and shows the tab. Turning monitoring off clears them, hides the tab and moves
 * the root view to the first tab if this one was selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALVAVO.GaldeNo;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel
{
    public class OffCauseVM : ViewModelBase
    {
        IFunctionalMonitor _functionalMonitor;
        private bool _visible;
        private List<FaultLogRecord> _lockoutLogRecords;
        private ControlModeType _currentMode = ControlModeType.NORMAL;
        private TimeSpan _upTime;
        private IEnumerable<OffCauseOutputTrackerVM> _sets;

        public OffCauseVM()
        {
            MessengerInstance.Register<DeviceStateChangedMessage>(this, DeviceStateChanged);
            MessengerInstance.Register<ControlModeType>(this, ControlModeChanged);
            MessengerInstance.Register<TimeSpan>(this, UpTimeChanged);
            MessengerInstance.Register<StateChangedLockoutLogRecordsEventArgs>(this, LockoutLogChanged);
        }

        /// <summary>
        /// This constructor only assigns Sets and registers for no messages, so visibility, mode,
        /// up time and log keep their defaults.
        /// </summary>
        public OffCauseVM(IEnumerable<OffCauseOutputTrackerVM> sets)
        {
            Sets = sets;
        }
        private void LockoutLogChanged(StateChangedLockoutLogRecordsEventArgs args)
        {
            LockoutLogRecords = args.LockoutLogRecords;
        }

        private void ControlModeChanged(ControlModeType newMode)
        {
            CurrentMode = newMode;
        }
        private void UpTimeChanged(TimeSpan newValue)
        {
            UpTime = newValue;
        }

        private void DeviceStateChanged(DeviceStateChangedMessage message)
        {
            // Acts only when the monitoring flag differs from the current visibility. Repeated
            // messages with the same flag are ignored, so a different monitor arriving while the
            // tab is already visible is not picked up.
            if (Visible != message.MonitoringOn)
            {
                if (message.MonitoringOn)
                {
                    _functionalMonitor = message.FunctionalMonitor;
                    // Deferred query: the wrappers are built when Sets is enumerated, and built
                    // again on each enumeration.
                    Sets = from ocs in _functionalMonitor.SafetyOutputTrackers select new OffCauseOutputTrackerVM(ocs);
                    Visible = true;
                }
                else
                {
                    _functionalMonitor = null;
                    Sets = null;
                    Visible = false;
                    // If this tab is the selected one when it is hidden, selection moves to index
                    // 0 so the view does not stay on a hidden tab.
                    var rootVM = RootVM.Find(MessengerInstance);
                    if (rootVM.CurrentTabSelection.DataContext == this)
                    {
                        rootVM.CurrentTabIndex = 0;
                    }
                }
            }
        }


        #region Control properties

       
        /// <summary>
        /// Chooses between two text keys depending on whether the monitor is a SimulationMonitor. A
        /// new text object is built on every read.
        /// </summary>
        public TextVM TabTitleText => new KeyTextVM(_functionalMonitor is Model.Services.SimulationMonitor ? Language.TextKey.K1390 : Language.TextKey.K1389);

        #endregion
        #region Observable properties

        public bool Visible
        {
            get => _visible;
            set
            {
                Set(() => Visible, ref _visible, value);
                // The title depends on _functionalMonitor, which DeviceStateChanged sets just
                // before Visible. Raising the title here lets it follow the monitor change.
                RaisePropertyChanged(() => TabTitleText);
            }
        }

        public List<FaultLogRecord> LockoutLogRecords { get => _lockoutLogRecords; set => Set(() => LockoutLogRecords, ref _lockoutLogRecords, value); }

        public ControlModeType CurrentMode { get => _currentMode; set => Set(() => CurrentMode, ref _currentMode, value); }

        public TimeSpan UpTime { get => _upTime; set => Set(() => UpTime, ref _upTime, value); }

        public IEnumerable<OffCauseOutputTrackerVM> Sets { get => _sets; set => Set(() => Sets, ref _sets, value); }
        #endregion
    }
}
