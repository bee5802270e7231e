using CALVAVO.Model.Element;

namespace CALVAVO.ViewModel.Simulator
{
    /// <summary>
    /// A status output in the simulator's list: its name and its simulated state.
    /// </summary>
    public class StatusOutputVM : WiringDiagram.LiveElementVM
    {
        public StatusOutputVM(StatusOutput statusOutput)
            : base(statusOutput)
        {
        }

        public string Name
        {
            get { return _element.FullName; }
        }
    }
}
