/*
 * A busy dialog with bindable message text and a spinner flag, both of which can be changed while
 * it is shown. Its cancel command and its window close both only close it.
 */
using System;
using System.Windows.Input;
using CALVAVO.Model;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Communication;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs
{
    public class LoadingProjectVM : DialogBase
    {
        /// <summary>
        /// This default message is shown until a caller sets TextToDisplay.
        /// </summary>
        String _TextToDisplay = "Loading.. Please wait.";
        bool _ShowSpinning = true;

        private StandardCommand _cancelCommand;
        /// <summary>
        /// Created lazily and only once, so the view and CancelCloseCommand share the same
        /// instance.
        /// </summary>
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
        public String TextToDisplay
        {
            get { return _TextToDisplay; }
            set { Set(() => TextToDisplay, ref _TextToDisplay, value); }
        }
        public bool ShowSpinning
        {
            get { return _ShowSpinning; }
            set { Set(() => ShowSpinning, ref _ShowSpinning, value); }
        }
        public override ICommand CancelCloseCommand
        {
            get
            {
                return CancelCommand;
            }
        }
    }
}
