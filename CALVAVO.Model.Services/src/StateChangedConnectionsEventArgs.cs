/*
 * Event data pairing a list of connections with a target operating state. The list is stored by
 * reference, and unlike the list field, TargetState can be reassigned after construction.
 */
using System;
using System.Collections.Generic;
using CALVAVO.Model.Functional;

namespace CALVAVO.Model.Services
{

    public class StateChangedConnectionsEventArgs : EventArgs
    {
        public readonly List<Connection> TargetConnections;
        public OperatingStateType TargetState;

        public StateChangedConnectionsEventArgs(List<Connection> targetConnections,
                                                OperatingStateType targetState)
        {
            TargetConnections = targetConnections;
            TargetState = targetState;
        }
    }
}
