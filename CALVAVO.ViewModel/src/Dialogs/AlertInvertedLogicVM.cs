/*
 * Backs an alert dialog with two commands: Info opens the logic-blocks help topic through RootVM,
 * and OK closes the dialog. Each command is created on first read and then cached, so repeated
 * bindings get the same instance. Cancel/close requests are routed to OkCommand, so every way of
 * dismissing the dialog runs the same Close path.
 */
using System.Windows.Input;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Messages = CALVAVO.ViewModel.Messages;

using CALVAVO.Language;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs
{
    public class AlertInvertedLogicVM : DialogBase
    {
        private StandardCommand _infoCommand;
        private StandardCommand _okCommand;

        public AlertInvertedLogicVM()
        {
        }

        public StandardCommand InfoCommand
        {
            get
            {
                if (_infoCommand == null)
                {
                    _infoCommand = new StandardCommand(OnInfo);
                }
                return _infoCommand;
            }
        }

        private void OnInfo()
        {
            RootVM.ShowHelp(HelpTopic.LOGIC_BLOCKS);
        }


        public StandardCommand OkCommand
        {
            get
            {
                if (_okCommand == null)
                {
                    _okCommand = new StandardCommand(OnOK);
                }
                return _okCommand;
            }
        }

        private void OnOK()
        {
            Close();
        }

        public override ICommand CancelCloseCommand
        {
            get
            {
                return OkCommand;
            }
        }
    }
}
