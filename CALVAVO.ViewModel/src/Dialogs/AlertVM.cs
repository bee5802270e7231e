/*
 * Provides a view model for a modal alert that shows a message with a configurable set of buttons
 * and records which answer the user chose. The constructor puts only the OK command into Commands;
 * callers add CancelCommand or ContinueCommand themselves. Each button handler sets Continue and
 * then closes the dialog. Show hands the dialog to the messenger for display.
 */
using System.Windows.Input;
using CALVAVO.Common.Collections;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Text;
using KeyText = CALVAVO.Language.TextKey;
using CALVAVO.ViewModel.Messages;

namespace CALVAVO.ViewModel.Dialogs
{
    /// <summary>
    /// View Model to prompt the user for a yes/no answer to a question.
    /// </summary>
    public class AlertVM : DialogBase
    {
        /// <summary>
        /// Holds the buttons the view shows, in order. Creating a command through its property does
        /// not add it here.
        /// </summary>
        private BulkObservableCollection<ICommand> _commands = new BulkObservableCollection<ICommand>();
        #region Constructors

        public AlertVM(TextVM alertMessage)
        {
            _alertMessage = alertMessage;
            // Without this line the alert would have no button. Adding the lazily created instance
            // means later Contains checks find this same object.
            Commands.Add(OkCommand);
        }
        #endregion


        /// <summary>
        /// Stays false until OK or Continue sets it true. Cancel sets it false.
        /// </summary>
        public bool Continue { get; private set; }

        private TextVM _alertMessage;
        public TextVM AlertMessage
        {
            get { return _alertMessage; }
        }

        private TextVM _headerText;
        public TextVM HeaderText
        {
            get { return _headerText; }
            set { Set(() =>HeaderText, ref _headerText, value); }
        }

        private bool _showWarningIcon;
        public bool ShowWarningIcon
        {
            get { return _showWarningIcon; }
            set { Set(() => ShowWarningIcon, ref _showWarningIcon, value); }
        }

        #region OK Button

        private StandardCommand _okCommand;
        /// <summary>
        /// Command code for the Exit Yes button.
        /// </summary>
        public StandardCommand OkCommand
        {
            get
            {
                // Created on first access and then reused, so Commands and CancelCloseCommand
                // always refer to the same instance.
                if (null == _okCommand)
                {
                    _okCommand = new StandardCommand(OnOK);
                    _okCommand.Label = new KeyTextVM(KeyText.BUTTON_OK);
                }

                return _okCommand;
            }
        }

        private void OnOK()
        {
            // Set before Close, so the answer is already recorded when the dialog closes.
            Continue = true;
            Close();

        }

        /// <summary>
        /// Closing the window with the system close or Escape runs Cancel when the alert offers it,
        /// otherwise OK.
        /// </summary>
        public override ICommand CancelCloseCommand { get { return (_cancelCommand != null && Commands.Contains(_cancelCommand)) ? _cancelCommand : OkCommand; } }

        #endregion

        #region Cancel Button

        private StandardCommand _cancelCommand;
        /// <summary>
        /// Command code for the Exit No button.
        /// </summary>
        public StandardCommand CancelCommand
        {
            get
            {
                // Reading this property creates the command but does not add it to Commands.
                // CancelCloseCommand falls back to OK until a caller adds it.
                if (null == _cancelCommand)
                {
                    _cancelCommand = new StandardCommand(OnCancel);
                    _cancelCommand.Label = new KeyTextVM(KeyText.Button_Cancel);
                }

                return _cancelCommand;
            }
        }

        private void OnCancel()
        {
            Continue = false;
            Close();
        }

        #endregion

        #region Continue Button

        private StandardCommand _continueCommand;
        /// <summary>
        /// Command code for the Exit Yes button.
        /// </summary>
        public StandardCommand ContinueCommand
        {
            get
            {
                if (null == _continueCommand)
                {
                    _continueCommand = new StandardCommand(OnContinue);
                    _continueCommand.Label = new KeyTextVM(KeyText.Button_Continue);
                }

                return _continueCommand;
            }
        }

        private void OnContinue()
        {
            Continue = true;
            Close();
        }

        #endregion

        public void Show()
        {
            // Only sends the request to show this dialog; the result is read later from Continue.
            MessengerInstance.Send(new ShowDialogMessage(this));
        }

        public BulkObservableCollection<ICommand> Commands { get { return _commands; } }
    }
}
