/*
 * Groups a set of inputs with the terminal they connect to and a label. At construction each model
 * input is wrapped in a binding view model and the terminal in a terminal view model.
 */
using CALVAVO.Model.Element;
using CALVAVO.Model.Terminals;
using CALVAVO.ViewModel.Command;
using System.Collections.Generic;
using Input = CALVAVO.Model.Element.Input;

namespace CALVAVO.ViewModel.WiringDiagram
{
    public class ExternalTerminalBlockVM : ViewModelBase
    {
        private readonly TerminalVM _terminal;
        private string _label;
        private readonly List<WiringDiagramInputTerminalBindingVM> _inputs = new List<WiringDiagramInputTerminalBindingVM>();
        
        public ExternalTerminalBlockVM(List<Input> inputs, Terminal terminal, string label)
        {
            // Inputs keep their given order. An empty list gives an empty Inputs, and a null list
            // throws when the loop enumerates it.
            foreach (Input input in inputs)
            {
                WiringDiagramInputTerminalBindingVM inputVM = new WiringDiagramInputTerminalBindingVM(input);
                _inputs.Add(inputVM);
            }

            _terminal = new TerminalVM(terminal);
            _label = label;
        }

        /// <summary>
        /// Returns the internal list itself, so changes made through it affect this block.
        /// </summary>
        public List<WiringDiagramInputTerminalBindingVM> Inputs => _inputs;

        public TerminalVM Terminal => _terminal;

        public string Label => _label;
    }
}
