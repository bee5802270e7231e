/*
 * Wraps a physical output element for the wiring diagram and exposes one TerminalVM for each
 * terminal of the element's terminal user. For relay safety outputs it listens to its own
 * DeviceState changes and maps the device state onto the terminal states. The last two terminals
 * also depend on IsSC10 on the root view model. The class also reports whether the element is used
 * and whether it is a relay output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CALVAVO.Common.Collections;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Terminals;

namespace CALVAVO.ViewModel.WiringDiagram
{
    public class WiringDiagramOutputTerminalBindingVM : LiveElementVM
    {
        private readonly List<TerminalVM> _terminals;

        public WiringDiagramOutputTerminalBindingVM(IPhysicalElement element) 
            : base(element)
        {
            // The element must implement IUser; otherwise the cast throws and construction fails.
            _terminals = ((IUser)_element).TerminalUser.Terminals
                .Select(t => new TerminalVM(t))
                .ToList();

            // Only relay safety outputs get live terminal states; for other outputs this class
            // never touches TerminalState.
            if (element is RelaySafetyOutput)
                base.PropertyChanged += OnPropertyChanged;
        }

        /// <summary>
        /// Maps a DeviceState change onto exactly six terminals. Terminals 0 to 3 follow the state.
        /// Terminals 4 and 5 follow it when IsSC10 is true and take the opposite value otherwise.
        /// </summary>
        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(DeviceState))
            {
                var state = this.DeviceState;

                // Only update states if there is enough terminals to display data
                if (this._terminals.Count != 6) return;

                // For example, state "OFF" on a device where IsSC10 is false sets terminals 0 to 3
                // to "OFF" and terminals 4 and 5 to "ON".
                switch (state)
                {
                    case "ON":
                        this._terminals[0].TerminalState = "ON";
                        this._terminals[1].TerminalState = "ON";
                        this._terminals[2].TerminalState = "ON";
                        this._terminals[3].TerminalState = "ON";
                        if (this.RootVM.IsSC10)
                        {
                            this._terminals[4].TerminalState = "ON";
                            this._terminals[5].TerminalState = "ON";
                        }
                        else
                        {
                            this._terminals[4].TerminalState = "OFF";
                            this._terminals[5].TerminalState = "OFF";
                        }
                        break;
                    // FAULT is shown exactly like OFF.
                    case "FAULT":
                    case "OFF":
                        this._terminals[0].TerminalState = "OFF";
                        this._terminals[1].TerminalState = "OFF";
                        this._terminals[2].TerminalState = "OFF";
                        this._terminals[3].TerminalState = "OFF";
                        if (this.RootVM.IsSC10)
                        {
                            this._terminals[4].TerminalState = "OFF";
                            this._terminals[5].TerminalState = "OFF";
                        }
                        else
                        {
                            this._terminals[4].TerminalState = "ON";
                            this._terminals[5].TerminalState = "ON";
                        }
                        break;
                    // Any other state, including null, clears all six terminal states to an empty
                    // string.
                    default:
                        this._terminals[0].TerminalState = "";
                        this._terminals[1].TerminalState = "";
                        this._terminals[2].TerminalState = "";
                        this._terminals[3].TerminalState = "";
                        this._terminals[4].TerminalState = "";
                        this._terminals[5].TerminalState = "";
                        break;
                }
            }
        }

        /// <summary>
        /// If the underlying element of this output is not used
        /// this property is set to false.
        /// </summary>
        public bool IsEnabled => ((SafetyOutput)Element).IsUsed;

        /// <summary>
        /// Tests the element's type value rather than the class checked in the constructor.
        /// </summary>
        public bool IsRelayOutput => _element.Type == ElementType.SAFETY_OUTPUT_RELAY;

        public IEnumerable<TerminalVM> Terminals => _terminals.AsEnumerable();
    }
}
