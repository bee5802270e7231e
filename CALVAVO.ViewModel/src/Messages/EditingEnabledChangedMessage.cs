
/*
 * Reports a new editing-enabled value together with the RootVM it applies to; both are fixed at
 * construction.
 */
namespace CALVAVO.ViewModel.Messages
{
    public class EditingEnabledChangedMessage
    {
        public EditingEnabledChangedMessage(RootVM rootVM, bool editingEnabled)
        {
            RootVM = rootVM;
            EditingEnabled = editingEnabled;
        }

        public bool EditingEnabled { get; private set; }

        public RootVM RootVM { get; private set; }   
    }
}
