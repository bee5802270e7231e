/*
 * Event data holding lockout log records.
 */
using System;
using System.Collections.Generic;
using CALVAVO.GaldeNo;

namespace CALVAVO.Model.Services
{

    public class StateChangedLockoutLogRecordsEventArgs : EventArgs
    {
        #region public members

        public readonly List<FaultLogRecord> LockoutLogRecords = new List<FaultLogRecord>();

        #endregion


        #region public methods

        public StateChangedLockoutLogRecordsEventArgs(List<FaultLogRecord> lockoutLogRecords)
        {
            // Copies each record into a new list, so adding or removing records in the caller's
            // list later leaves this event unchanged; a null list throws NullReferenceException.
            foreach (FaultLogRecord l in lockoutLogRecords) {
                LockoutLogRecords.Add(l);
            }
        }

        #endregion

    }

}
