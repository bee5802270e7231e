/*
 * Keeps the latest fault log records received through the messenger and tells bindings whether any
 * exist. The constructor registers for StateChangedLockoutLogRecordsEventArgs. Each message
 * replaces the whole list through the property setter, which then also notifies HasLogs.
 */
using System.Collections.Generic;
using CALVAVO.Model;
using System.Timers;
using CALVAVO.Language;
using CALVAVO.Model.Services;
using CALVAVO.GaldeNo;

namespace CALVAVO.ViewModel.Tree
{
    public class FaultLogsVM : ViewModelBase
    {
        public FaultLogsVM()
        {
            MessengerInstance.Register<StateChangedLockoutLogRecordsEventArgs>(this, LockoutLogChanged);

        }

        private void LockoutLogChanged(StateChangedLockoutLogRecordsEventArgs args)
        {
            LockoutLogRecords = args.LockoutLogRecords;
        }
        List<FaultLogRecord> _lockoutLogRecords;
        public List<FaultLogRecord> LockoutLogRecords
        {
            get { return _lockoutLogRecords; }
            // HasLogs is raised only when Set reports that a different list was stored, so
            // resending the same list instance gives no HasLogs notification.
            set { if (Set(() => LockoutLogRecords, ref _lockoutLogRecords, value)) RaisePropertyChanged(() => HasLogs); }
        }

        /// <summary>
        /// HasLogs is notified as changed whenever LockoutLogRecords is replaced, so
        /// bindings to it are refreshed by that replacement.
        /// </summary>
        public bool HasLogs
        {
            get => LockoutLogRecords != null && LockoutLogRecords.Count > 0;
        } 
    }
}
