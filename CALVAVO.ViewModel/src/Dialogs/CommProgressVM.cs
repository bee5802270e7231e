/*
 * Mirrors an ICommProgress object for a progress dialog. It listens to the object's
 * PropertyChanged to copy the percentage and detect when the batch finishes. Completion shows 100
 * percent and adds the close command, and can also close the dialog at once. Closing can then show
 * a PIN dialog and trigger a system reset.
 */
using System.Collections.Generic;
using CALVAVO.ViewModel.Communication;
using CALVAVO.ViewModel.Command;
using System.Windows.Input;
using CALVAVO.ViewModel.Text;

using CALVAVO.Language;
using System.ComponentModel;
using GalaSoft.MvvmLight;
using System.Windows.Forms;
using CALVAVO.Common.Collections;

namespace CALVAVO.ViewModel.Dialogs
{
    public class CommProgressVM : DialogBase
    {
        private readonly ICommProgress _commProgress;
        private readonly BulkObservableCollection<ICommand> _commandLinks = new BulkObservableCollection<ICommand>();
        public BulkObservableCollection<ICommand> CommandLinks
        {
            get { return _commandLinks; }
        }
        private readonly bool _autoCloseOnCompletion;
        public bool AllowResetAfterClose = false;

        /// <summary>
        /// The handler is subscribed first and then called once by hand, so a batch that already
        /// finished is caught without waiting for an event.
        /// </summary>
        public CommProgressVM(ICommProgress commProgress, bool autoCloseOnCompletion = true)
        {
            _autoCloseOnCompletion = autoCloseOnCompletion;
            _commProgress = commProgress;
            _commProgress.PropertyChanged += new PropertyChangedEventHandler(commProgress_PropertyChanged);
            // Null event arguments mean only the completion check runs here; the percentage keeps
            // its initial 0.
            commProgress_PropertyChanged(null, null);
        }

        

        /// <summary>
        /// Completion is signalled by BatchSuccess being non-null, whatever its value, and is
        /// re-evaluated on every property change.
        /// </summary>
        void commProgress_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_commProgress.BatchSuccess != null)
            {
                IsCompleted = true;

                if (_autoCloseOnCompletion)
                {
                    Close();
                }
            }

            if (e != null)
            {
                if (e.PropertyName == "PercentDone")
                {
                    // The progress fraction is scaled and truncated, so 0.456 becomes 45.
                    PercentDone = (int)(_commProgress.PercentDone * 100f);
                }
            }
        }

        private bool _isCompleted = false;
        /// <summary>
        /// Only a change to true has any effect. It adds the close command to Commands, then raises
        /// PercentDone so the view reads the forced value of 100.
        /// </summary>
        public bool IsCompleted
        {
            get
            {
                return _isCompleted;
            }
            private set
            {
                if (value != _isCompleted)
                {
                    if (value)
                    {
                        Commands.Add(CancelCloseCommand);

                        Set(() => IsCompleted, ref _isCompleted, value);
                        this.RaisePropertyChanged(() => PercentDone);
                    }
                }
            }
        }

        private TextVM _headerText = TextVM.FromTextKey(TextKey.CP_DOWNLOADING);
        public TextVM HeaderText
        {
            get { return _headerText; }
            set
            {
                Set(() => HeaderText, ref _headerText, value);
            }
        }

        public IEnumerable<CommProgressServiceStep> ServiceSteps
        {
            get
            {
                return _commProgress.ServiceSteps;
            }
        }

        private int _percentDone = 0;
        /// <summary>
        /// Reports 100 once completed, whatever the last stored value was.
        /// </summary>
        public int PercentDone
        {
            get
            {
                if (_isCompleted)
                {
                    return 100;
                }
                
                return _percentDone;
            }
            set
            {
                if (_percentDone != value)
                {
                    _percentDone = value;
                    this.RaisePropertyChanged(() => PercentDone);
                }
            }
        }

        private BulkObservableCollection<ICommand> _commands = new BulkObservableCollection<ICommand>();
        public BulkObservableCollection<ICommand> Commands
        {
            get
            {
                return _commands;
            }
        }

        private StandardCommand _closeCommand;
        /// <summary>
        /// Labelled Close, created on first use, and appended to Commands when the batch completes.
        /// </summary>
        public override ICommand CancelCloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new StandardCommand(OnClose);
                    _closeCommand.Label = new KeyTextVM(TextKey.CMD_CLOSE);
                }
                return _closeCommand;
            }
        }

        public bool ShowDefaultPin { get; set; }
        public string User1Pin { get; set; }

        /// <summary>
        /// Closes this dialog first. Then it optionally shows the PIN setup dialog and requests a
        /// reset, and the reset happens only if allowed and the device is connected over Ethernet.
        /// </summary>
        void OnClose()
        {
            Close();

            if (ShowDefaultPin)
            {            
                var vm = new PasswordSetVM();
                vm.User1Pin = User1Pin;
                ShowDialog(vm);
            }

            if (AllowResetAfterClose == true && RootVM.DeviceVM.IsEthernetConnection())
            {
                // The reset command runs before AllowSystemReset is set to true.
                RootVM.SystemResetCommand.Execute(null);
                RootVM.AllowSystemReset = true;
            }
        }

        private TextVM _messageAreaText;
        public TextVM MessageAreaText
        {
            get { return _messageAreaText; }
            set
            {
                Set(() => MessageAreaText, ref _messageAreaText, value);
            }
        }
    }
}
