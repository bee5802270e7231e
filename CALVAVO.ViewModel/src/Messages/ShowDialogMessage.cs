/*
 * Carries the dialog view model to show; it is fixed at construction.
 */
using CALVAVO.ViewModel.Dialogs;

namespace CALVAVO.ViewModel.Messages
{
    public class ShowDialogMessage
    {
        public DialogBase ViewModel { get; private set; }

        public ShowDialogMessage(DialogBase viewModel)
        {
            this.ViewModel = viewModel;
        }
    }
}
