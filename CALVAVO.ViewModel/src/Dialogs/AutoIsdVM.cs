/*
 * Asks the user whether to continue and records the answer in MoveOn, which the caller reads after
 * the dialog has closed. Both commands set the flag before they raise the close request.
 */
using System.Windows.Input;
using DALRITRO.Common;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Property;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs
{
    public class AutoIsdVM : DialogBase
    {
        /// <summary>
        /// Stays false unless the continue command runs last, so a dialog that is cancelled or
        /// dismissed reads as declined.
        /// </summary>
        public bool MoveOn = false;
        
        private StandardCommand _continueCommand;
        private StandardCommand _cancelCommand;

        public StandardCommand ContinueCommand
        {
            get
            {
                // The created command is returned without being stored in the field, so each read
                // of the property yields a new command instance.
                if (_continueCommand == null)
                {
                    return new StandardCommand(() =>
                                                                  {
                                                                      MoveOn = true;
                                                                      Close();
                                                                  });
                }
                return _continueCommand;
            }
        }
        
        public StandardCommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    return new StandardCommand(() =>
                                                                {
                                                                    MoveOn = false;
                                                                    Close();
                                                                });
                }
                return _cancelCommand;
            }
        }

        /// <summary>
        /// Dismissing the dialog runs the cancel command, so MoveOn ends false.
        /// </summary>
        public override ICommand CancelCloseCommand
        {
            get { return CancelCommand; }
        }
    }
}
