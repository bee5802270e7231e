using System;
using CALVAVO.Common.Collections;

namespace CALVAVO.Model.Services
{
    /// <summary>
    /// Turns controller or simulator states into element, connection, terminal and timer states.
    /// </summary>
    public interface IFunctionalMonitor
    {
        /// <summary>
        /// Each kind of state has its own event and event-args type, so a handler receives only the
        /// kind it subscribes to.
        /// </summary>
        event EventHandler<StateChangedElementEventArgs> StateChangedElement;
        event EventHandler<StateChangedConnectionsEventArgs> StateChangedConnections;
        event EventHandler<StateChangedControlModeEventArgs> StateChangedControlMode;
        event EventHandler<StateChangedUpTimeEventArgs> StateChangedUpTime;
        event EventHandler<StateChangedLockoutLogRecordsEventArgs> StateChangedLockoutLogRecords;
        event EventHandler<StateChangedTerminalsEventArgs> StateChangedTerminals;
        event EventHandler<StateChangedTimerEventArgs> StateChangedTimer;
        event EventHandler<StateChangedIsdChannelsEventArgs> StateChangedIsdChannels;
        event EventHandler<StateChangedIsdDeviceEventArgs> StateChangedIsdDevice;
        event EventHandler<StateChangedIsdChannels4EventArgs> StateChangedIsdChannels4;
        event EventHandler<StateChangedIsdChainInfoEventArgs> StateChangedIsdChainInfo;

        /// <summary>
        /// Exposed read-only, so consumers can observe the trackers but cannot add or remove them.
        /// </summary>
        ReadOnlyBulkObservableCollection<SafetyOutputTracker> SafetyOutputTrackers { get; }
    }
}
