/*
 * Holds a labelled set of terminals for display, wrapping each model terminal in a TerminalVM.
 */
using System.Collections.Generic;
using System.Linq;

namespace CALVAVO.ViewModel.WiringDiagram
{
    public class WiringDiagramAvailableTerminalsVM : ViewModelBase
    {
        private readonly List<TerminalVM> _terminals;
        private readonly CALVAVO.ViewModel.Text.TextVM _label;

        public WiringDiagramAvailableTerminalsVM(IEnumerable<CALVAVO.Model.Terminals.Terminal> terminals, CALVAVO.ViewModel.Text.TextVM label)
        {
            // The source is enumerated once here, so terminals added to it later do not appear.
            _terminals = terminals.Select(t => new TerminalVM(t)).ToList();
            _label = label;
        }

        public IEnumerable<TerminalVM> Terminals => _terminals.AsEnumerable();
        public CALVAVO.ViewModel.Text.TextVM Label => _label;
    }
}
