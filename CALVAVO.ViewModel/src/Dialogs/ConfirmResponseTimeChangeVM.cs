/*
 * A dialog whose continue and cancel commands both just close it, so its only state is a single
 * checkbox. DoNotShowAgain is the inverse of the recent file provider's
 * ShowResponseTimeDifferenceAlert setting, which is written back and persisted on every real
 * change.
 */
using System.Windows.Input;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Communication;
using CALVAVO.ViewModel.ConfigurationSummary;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs
{
    public class ConfirmResponseTimeChangeVM : DialogBase
    {        
        private StandardCommand _continueCommand;      
        private StandardCommand _cancelCommand;
        /// <summary>
        /// Holds no field of its own, so each read reflects the provider's current setting and the
        /// checkbox stays in step with any other code that changes it.
        /// </summary>
        public bool DoNotShowAgain
        {
            get
            {
                return !RootVM.RecentFileProvider.ShowResponseTimeDifferenceAlert;
            }
            set
            {
                // Skips the write, Persist and notification when a binding re-sends the value
                // already held.
                if(value!= DoNotShowAgain)
                {
                    RootVM.RecentFileProvider.ShowResponseTimeDifferenceAlert = !value;
                    RootVM.RecentFileProvider.Persist();
                    RaisePropertyChanged(() => DoNotShowAgain);
                }
            }
        }
        public StandardCommand ContinueCommand
        {
            get
            {
                if (_continueCommand == null)
                {
                    // Close is passed directly, so Continue and Cancel have identical effects, and
                    // a caller cannot tell from this object which one was pressed.
                    _continueCommand = new StandardCommand(Close);
                }
                return _continueCommand;
            }
        }
        private void OnContinue()
        {
            Close();
        }
        #region CancelCommand
        public StandardCommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new StandardCommand(Close);
                }
                return _cancelCommand;
            }
        }
        public override ICommand CancelCloseCommand
        {
            get
            {
                return CancelCommand;
            }
        }
        #endregion
    }
}
