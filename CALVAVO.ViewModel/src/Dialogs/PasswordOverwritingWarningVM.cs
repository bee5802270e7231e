using System.Windows.Input;
using CALVAVO.Language;
using CALVAVO.ViewModel.Command;

namespace CALVAVO.ViewModel.Dialogs
{
    /// <summary>
    /// Asks for confirmation before existing passwords are overwritten. Callers read Continue after
    /// the dialog closes.
    /// </summary>
    public class PasswordOverwritingWarningVM : DialogBase
    {
        /// <summary>
        /// Marks the "closed with continue" state.
        /// </summary>
        public bool Continue { get; private set; }

        #region Commands

        /// <summary>
        /// Close the dialog and provide "Continue" as result.
        /// </summary>
        private StandardCommand _continueCommand;
        public StandardCommand ContinueCommand
        {
            get
            {
                if (_continueCommand == null)
                    _continueCommand = new StandardCommand(OnContinue);
                return _continueCommand;
            }
        }

        private void OnContinue()
        {
            // Continue is set before Close so it is already true when anything reacts to the
            // close.
            Continue = true;
            Close();
        }

		/// <summary>
		/// Close the dialog and provide "Cancel" as result.
		/// </summary>
		private void OnCancel()
        {
            Continue = false;
            Close();
        }
        private StandardCommand _cancelCommand;
        public StandardCommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                    _cancelCommand = new StandardCommand(OnCancel);
                return _cancelCommand;
            }
        }

        /// <summary>
        /// Closing the window counts as an explicit cancel, so Continue ends up false instead of
        /// keeping an earlier value.
        /// </summary>
        public override ICommand CancelCloseCommand
        {
            // override to connect the standard close command
            // to our explicit cancel command!
            get { return this.CancelCommand; }
        }

        #endregion
    }
}
