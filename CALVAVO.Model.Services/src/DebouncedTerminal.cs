using CALVAVO.Model.Terminals;

namespace CALVAVO.Model.Services
{
    /// <summary>
    /// Holds a terminal's accepted state and only takes over a changed raw state after it stays
    /// changed for TERMINAL_DEBOUNCE_COUNT calls.
    /// </summary>
    public class DebouncedTerminal
    {
        /// <summary>
        /// Creates an instance of this class.
        /// </summary>
        /// <param name="terminal">Terminal to check for debouncing</param>
        /// <param name="initialState">Initial terminal state</param>
        public DebouncedTerminal(Terminal terminal, bool initialState)
            : this(terminal, initialState, false)
        {
        }

        /// <summary>
        /// Creates an instance of this class.
        /// </summary>
        /// <param name="terminal">Terminal to check for debouncing</param>
        /// <param name="initialState">Initial terminal state</param>
        /// <param name="ignoreDebounce">ignore debounce</param>
        public DebouncedTerminal(Terminal terminal, bool initialState, bool ignoreDebounce)
        {
            _Terminal = terminal;
            _State = initialState;
            _Counter = 0;
            _IgnoreDebounce = ignoreDebounce;
        }

        /// <summary>
        /// Updates the terminal state, if it is no debounce anymore.
        /// </summary>
        /// <param name="newRawState">Current terminal state</param>
        /// <returns>whether the terminal state has changed</returns>
        public bool UpdateTerminalState(bool newRawState)
        {
            // Any sample equal to the accepted state restarts the count, so the change must hold
            // on consecutive calls.
            if (newRawState == _State)
            {
                _Counter = 0;
                return false;
            }

            //Ignore debounce of the input
            if (_IgnoreDebounce)
            {
                _State = newRawState;
                return true;
            }

            // Example: accepted low, raw high on three calls in a row; counts 1 and 2 return false
            // and count 3 sets high and returns true.
            if (_Counter < TERMINAL_DEBOUNCE_COUNT)
            {
                _Counter++;
                if (_Counter >= TERMINAL_DEBOUNCE_COUNT)
                {
                    // After acceptance, the next call matches the new state and clears the
                    // counter.
                    _Counter = TERMINAL_DEBOUNCE_COUNT;
                    _State = newRawState;
                    return true;
                }
            }
            return false;
        }

        #region Properties

        public Terminal Terminal
        {
            get
            {
                return _Terminal;
            }
        }

        public bool State
        {
            get
            {
                return _State;
            }
        }

        #endregion Properties

        #region Members

        private readonly Terminal _Terminal;

        private bool _State;

        private byte _Counter;

        private readonly bool _IgnoreDebounce;

        #endregion Members

        #region Constants

        /// <summary>
        /// Number of consecutive differing calculation cycles needed before a change is accepted.
        /// </summary>
        private static byte TERMINAL_DEBOUNCE_COUNT = 3; //equals 3 calculation cycles!

        #endregion Constants
    }
}
