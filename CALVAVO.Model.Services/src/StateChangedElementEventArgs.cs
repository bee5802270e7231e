/*
 * Event data reporting a state change of one element: its new operating state and six bit flags
 * for control, live, fault and three alternate states. Every field is readonly and is copied from
 * the constructor arguments. Callers must pass the bools in exactly the parameter order, because
 * they share one type and a swap still compiles.
 */
using System;
using CALVAVO.Model.Element;

namespace CALVAVO.Model.Services
{

    public class StateChangedElementEventArgs : EventArgs
    {
        #region public members

        public readonly Base TargetElement;

        public readonly OperatingStateType TargetState;

        public readonly bool BitStateControl;
        public readonly bool BitStateLive;
        public readonly bool BitStateFault;
        public readonly bool BitStateAlternate1;
        public readonly bool BitStateAlternate2;
        public readonly bool BitStateAlternate3;
        #endregion


        #region public methods

        public StateChangedElementEventArgs(
            Base targetElement,
            OperatingStateType targetState,
            bool bitStateControl,
            bool bitStateLive,
            bool bitStateFault,
            bool bitStateAlternate1,
            bool bitStateAlternate2,
            bool bitStateAlternate3)
        {

            TargetElement = targetElement;
            TargetState = targetState;
            BitStateControl = bitStateControl;
            BitStateLive = bitStateLive;
            BitStateFault = bitStateFault;
            BitStateAlternate1 = bitStateAlternate1;
            BitStateAlternate2 = bitStateAlternate2;
            BitStateAlternate3 = bitStateAlternate3;

        }

        #endregion

    }

}
