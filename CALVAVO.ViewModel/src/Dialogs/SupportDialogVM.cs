/*
 * Reads the entry assembly's version once, at construction, for display, and closes through a
 * command labelled OK.
 */
using System.Reflection;
using System.Windows.Input;
using CALVAVO.ViewModel.Text;
using Command = CALVAVO.ViewModel.Command;

namespace CALVAVO.ViewModel.Dialogs
{
    public class SupportDialogVM : DialogBase
    {
        public SupportDialogVM()
        {
            Version = Assembly
                .GetEntryAssembly()
                .GetName()
                .Version
                .ToString();
        }

        public string Version { get; private set; }

        public override ICommand CancelCloseCommand
        {
            // A new command is built on each get.
            get { return new Command.StandardCommand(Close) { Label = TextVM.FromTextKey(Language.TextKey.BUTTON_OK) }; }
        }
    }
}
