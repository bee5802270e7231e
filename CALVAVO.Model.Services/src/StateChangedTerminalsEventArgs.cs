/*
 * Event data for terminal state changes on one module. Each TerminalState pairs a terminal with
 * its tracker state, and the event bundles the module, its index and the list of pairs. The list
 * is stored by reference, not copied, so later changes to it are visible through the event.
 */
using System;
using System.Collections.Generic;
using CALVAVO.Model.Terminals;

namespace CALVAVO.Model.Services
{
    public class TerminalState
    {
        #region public methods

        public readonly Terminal Terminal;
        public readonly TrackerStateType State;

        public TerminalState(Terminal terminal, TrackerStateType state)
        {
            Terminal = terminal;
            State = state;
        }

        #endregion

    }


    public class StateChangedTerminalsEventArgs : EventArgs
    {
        #region public members

        public readonly Model.Module Module;
        public readonly int ModuleIndex;
        public readonly List<TerminalState> TerminalStates;


        #endregion


        #region public methods
        public StateChangedTerminalsEventArgs(Model.Module module, int moduleIndex, List<TerminalState> terminalStates)
        {
            Module = module;
            ModuleIndex = moduleIndex;
            TerminalStates = terminalStates;
        }

        #endregion
    }
}
