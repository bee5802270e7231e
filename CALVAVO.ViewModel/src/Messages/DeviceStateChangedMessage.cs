/*
 * Immutable message carrying a device's monitoring flag, operating state, element, its
 * connections, a functional monitor and six bit-state flags. All setters are private, so the
 * values are fixed once the message is built. The full constructor takes every bit state, while
 * the shorter one sets all six bits to false.
 */
using System.Collections.Generic;
using CALVAVO.Model.Element;
using CALVAVO.Model.Functional;
using CALVAVO.Model.Services;

namespace CALVAVO.ViewModel.Messages
{
    public class DeviceStateChangedMessage
    {
        /// <summary>
        /// The parameter order (control, live, fault, alternates) must match what senders pass,
        /// because all six bit-state parameters are plain bools and a swap still compiles.
        /// </summary>
        public DeviceStateChangedMessage(bool monitoringOn, OperatingStateType state, Base element, IEnumerable<Connection> connections, IFunctionalMonitor functionalMonitor, bool bitStateControl, bool bitStateLive, bool bitStateFault, bool bitStateAlternate1, bool bitStateAlternate2, bool bitStateAlternate3)
        {
            MonitoringOn = monitoringOn;
            State = state;
            Element = element;
            Connections = connections;
            FunctionalMonitor = functionalMonitor;
            BitStateControl = bitStateControl;
            BitStateFault = bitStateFault;
            BitStateLive = bitStateLive;
            BitStateAlternate1 = bitStateAlternate1;
            BitStateAlternate2 = bitStateAlternate2;
            BitStateAlternate3 = bitStateAlternate3;
        }

        /// <summary>
        /// Use when no bit states are known; every bit-state property then reads false.
        /// </summary>
        public DeviceStateChangedMessage(bool monitoringOn, OperatingStateType state, Base element, IEnumerable<Connection> connections, IFunctionalMonitor functionalMonitor)
        {
            MonitoringOn = monitoringOn;
            State = state;
            Element = element;
            Connections = connections;
            FunctionalMonitor = functionalMonitor;
            BitStateControl = false;
            BitStateFault = false;
            BitStateLive = false;
            BitStateAlternate1 = false;
            BitStateAlternate2 = false;
            BitStateAlternate3 = false;
        }

        public bool MonitoringOn { get; private set; }        
        public Base Element { get; private set; }

        public IEnumerable<Connection> Connections { get; private set; }
        public OperatingStateType State { get; private set; }

        public IFunctionalMonitor FunctionalMonitor { get; private set; }
        /// <summary>
        /// The six bit-state flags are only set by the constructors.
        /// </summary>
        public bool BitStateControl { get; private set; }
        public bool BitStateLive { get; private set; }
        public bool BitStateFault { get; private set; }
        public bool BitStateAlternate1 { get; private set; }
        public bool BitStateAlternate2 { get; private set; }
        public bool BitStateAlternate3 { get; private set; }
    }
}
