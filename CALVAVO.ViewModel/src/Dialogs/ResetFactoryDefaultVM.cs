/*
 * Asks the user to confirm a factory reset. Either button closes the dialog and records the choice
 * in Continue for the caller to read afterwards.
 */
using System.Windows.Input;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Communication;

namespace CALVAVO.ViewModel.Dialogs
{
    public class ResetFactoryDefaultVM : DialogBase
    {

        private StandardCommand _continueCommand;
        private StandardCommand _cancelCommand;

        /// <summary>
        /// Stays false unless Continue is pressed, because OnCancel also sets it to false
        /// explicitly.
        /// </summary>
        public bool Continue { get; private set; }

        public StandardCommand ContinueCommand
        {
            get
            {
                if (_continueCommand == null)
                {
                    _continueCommand = new StandardCommand(OnContinue);
                }
                return _continueCommand;
            }
        }

        void OnContinue()
        {
            Continue = true;
            Close();
        }

        void OnCancel()
        {
            Continue = false;
            Close();
        }

        public StandardCommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new StandardCommand(OnCancel);
                }
                return _cancelCommand;
            }
        }

        /// <summary>
        /// Dismissing the dialog goes through OnCancel, so Continue ends up false.
        /// </summary>
        public override ICommand CancelCloseCommand
        {
            get
            {
                return CancelCommand;
            }
        }

    }
}
