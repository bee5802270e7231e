using System.Linq;
using CALVAVO.Model.Services;
using CALVAVO.Model.Terminals;
using CALVAVO.ViewModel.Messages;

namespace CALVAVO.ViewModel.WiringDiagram
{
    /// <summary>
    /// One terminal of the wiring diagram. TerminalState is its live state as text, set from the
    /// monitor's terminal reports or by the element binding that owns it; empty when not live.
    /// </summary>
    public class TerminalVM : ViewModelBase
    {
        private readonly Terminal _terminal;
        private string _terminalState = string.Empty;

        public TerminalVM(Terminal terminal)
        {
            _terminal = terminal;
            MessengerInstance.Register<StateChangedTerminalsEventArgs>(this, TerminalsChanged);
            MessengerInstance.Register<DeviceStateChangedMessage>(this, m =>
            {
                if (!m.MonitoringOn)
                    TerminalState = string.Empty;
            });
        }

        public Terminal Terminal
        {
            get { return _terminal; }
        }

        public string PinID
        {
            get { return _terminal.PinID; }
        }

        public string TerminalState
        {
            get { return _terminalState; }
            set { Set(() => TerminalState, ref _terminalState, value); }
        }

        private void TerminalsChanged(StateChangedTerminalsEventArgs e)
        {
            var state = e.TerminalStates.FirstOrDefault(ts => ts.Terminal == _terminal);
            if (state != null)
            {
                TerminalState = state.State.ToString().ToUpperInvariant();
            }
        }
    }
}
