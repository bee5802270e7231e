/*
 * Backs an OK/Cancel dialog. Each command is created on first access, cached and given its label
 * from a text key. Only the OK path sets the result flag before closing.
 */
using System.Windows.Input;
using CALVAVO.Model;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Communication;
using CALVAVO.ViewModel.Text;
using CALVAVO.Language;

namespace CALVAVO.ViewModel.Dialogs
{
    /// <summary>
    /// OK/Cancel prompt. Callers check DidContinue after the dialog closes; it is true only when OK
    /// was chosen.
    /// </summary>
    public class ContinueConfigVM : DialogBase
    {
        private bool _didContinue;

        private StandardCommand _continueCommand;

        private StandardCommand _cancelCommand;

        public bool DidContinue
        {
            get { return _didContinue; }
            protected set { Set(() => DidContinue, ref _didContinue, value); }
        }

        #region ContinueCommand
        public StandardCommand ContinueCommand
        {
            get
            {
                // Created once and cached, so the label is assigned a single time and every
                // binding sees the same instance.
                if (_continueCommand == null)
                {
                    _continueCommand = new StandardCommand(OnContinue);
                    _continueCommand.Label = new KeyTextVM(TextKey.Common_OK);
                }
                return _continueCommand;
            }
        }

        private void OnContinue()
        {
            // Set before Close, so the result is already in place when the dialog returns to its
            // caller.
            DidContinue = true;
            Close();
        }
        #endregion

        #region CancelCommand
        public StandardCommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    // Cancel only closes. DidContinue keeps its default of false on this path.
                    _cancelCommand = new StandardCommand(Close);
                    _cancelCommand.Label = new KeyTextVM(TextKey.Progress_Cancel);
                }
                return _cancelCommand;
            }
        }

        public override ICommand CancelCloseCommand
        {
            get
            {
                // Returns the same cached Cancel command, so this route also leaves DidContinue
                // false.
                return CancelCommand;
            }
        }
        #endregion
    }
}
