/*
 * Copies the three users' passwords and the permission flags of users 2 and 3 out of a
 * BinaryProject into bindable properties, and copies them back only when the send command runs.
 * Every property change runs a handler that ties each user's change-configuration right to the
 * view right and refreshes the send command, whose enabled state comes from CanSave. Cancel and
 * send both close the dialog, and Continue tells the caller which of the two happened. The
 * view-configuration flags are not read from the project; they start false and the rules raise
 * them to match the loaded change flags.
 */
using System.IO;
using System.Windows;
using System.Windows.Input;
using CALVAVO.ViewModel.Command;
using CALVAVO.Model.Services;
using System.ComponentModel;
using CALVAVO.Model;
using CALVAVO.Device;

namespace CALVAVO.ViewModel.Dialogs
{
    /// <summary>
    /// Edits the three user passwords and the permissions of users 2 and 3, writing them to the
    /// binary project only on confirm.
    /// </summary>
    public class XMPasswordViewVM : DialogBase
    {
        /// <summary>
        /// Edited in place only by TransferToXM; until then it keeps the values it had when the
        /// dialog opened.
        /// </summary>
        private BinaryProject _binaryProject;
                
        private string _user1Password;
        private string _user2Password;
        private bool _user2ChangeNetwork;
        private bool _user2ViewConfig;
        private bool _user2ChangeConfig;
        private string _user3Password;
        private bool _user3ChangeNetwork;
        private bool _user3ViewConfig;
        private bool _user3ChangeConfig;

        public bool Continue { get; private set; }

        private StandardCommand _cancelCommand;
        private StandardCommand _helpCommand;
        /// <summary>
        /// Starts true, and only its public setter changes it.
        /// </summary>
        private bool _changeNetworkForUserEnabled = true;
        
        public XMPasswordViewVM(BinaryProject bp)
        {
            _binaryProject = bp;
            // The handler is not attached yet, so these assignments run no permission rules; the
            // explicit call below applies them once to all loaded values.
            this.User1Password = _binaryProject.User1.Password.Value;
            this.User2Password = _binaryProject.User2.Password.Value;
            this.User2ChangeConfig = _binaryProject.User2.AllowChangeConfiguration;
            this.User2ChangeNetwork = _binaryProject.User2.AllowChangeNetworkSettings;

            this.User3Password = _binaryProject.User3.Password.Value;
            this.User3ChangeConfig = _binaryProject.User3.AllowChangeConfiguration;
            this.User3ChangeNetwork = _binaryProject.User3.AllowChangeNetworkSettings;

            // Handles every property change, including its own, to keep view and change rights
            // consistent; the call with an empty name applies the rules to the loaded values.
            this.PropertyChanged += this_PropertyChanged;
            this_PropertyChanged(this, new PropertyChangedEventArgs(""));

            // The save-and-send button appears only when the project has a file path to write to.
            if(_binaryProject.BinaryFilePath != null) {
                this.ShowSaveAndSendButton = true;
            }
        }

        /// <summary>
        /// Example: checking User3ChangeConfig while User3ViewConfig is false makes this handler
        /// set User3ViewConfig to true; that raises a second, nested run, which finds nothing left
        /// to change, and both runs refresh the send command.
        /// </summary>
        void this_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The change right implies the view right, and removing the view right removes the
            // change right. Rules that reset a value raise another change, which runs this handler
            // again until nothing changes.
            if (this.User2ChangeConfig)
            {
                this.User2ViewConfig = true;
            }

            if (this.User3ChangeConfig)
            {
                this.User3ViewConfig = true;
            }

            if (!this.User2ViewConfig)
            {
                this.User2ChangeConfig = false;
            }

            if (!this.User3ViewConfig)
            {
                this.User3ChangeConfig = false;
            }

            // Any field edit can affect whether the passwords are valid, so the send command's
            // enabled state is refreshed.
            SendToXMCommand.RaiseCanExecuteChanged();
        }

        #region Properties

        /// <summary>
        /// Each setter goes through Set, whose change notification runs this_PropertyChanged, so
        /// every edit re-applies the rules and re-evaluates CanSave.
        /// </summary>
        public string User1Password
        {
            get { return _user1Password; }
            set { Set(() => User1Password, ref _user1Password, value); }
        }

        public string User2Password
        {
            get { return _user2Password; }
            set { Set(() => User2Password, ref _user2Password, value); }
        }

        /// <summary>
        /// The network-settings flags have no dependency rule and are copied to and from the
        /// project as they are.
        /// </summary>
        public bool User2ChangeNetwork
        {
            get { return _user2ChangeNetwork; }
            set { Set(() => User2ChangeNetwork, ref _user2ChangeNetwork, value); }
        }

        public bool User2ViewConfig
        {
            get { return _user2ViewConfig; }
            set { Set(() => User2ViewConfig, ref _user2ViewConfig, value); }
        }

        public bool User2ChangeConfig
        {
            get { return _user2ChangeConfig; }
            set { Set(() => User2ChangeConfig, ref _user2ChangeConfig, value); }
        }

        public string User3Password
        {
            get { return _user3Password; }
            set { Set(() => User3Password, ref _user3Password, value); }
        }

        public bool User3ChangeNetwork
        {
            get { return _user3ChangeNetwork; }
            set { Set(() => User3ChangeNetwork, ref _user3ChangeNetwork, value); }
        }

        public bool User3ViewConfig
        {
            get { return _user3ViewConfig; }
            set { Set(() => User3ViewConfig, ref _user3ViewConfig, value); }
        }

        public bool User3ChangeConfig
        {
            get { return _user3ChangeConfig; }
            set { Set(() => User3ChangeConfig, ref _user3ChangeConfig, value); }
        }

        public bool ChangeNetworkForUserEnabled
        {
            get { return _changeNetworkForUserEnabled; }
            set { Set(() => ChangeNetworkForUserEnabled, ref _changeNetworkForUserEnabled, value); }
        }

        #endregion

        #region OnCancel
        public StandardCommand CancelCommand
        {
            get
            {
                if(_cancelCommand == null)
                {
                    _cancelCommand = new StandardCommand(this.OnCancel);
                }
                return _cancelCommand;
            }
        }

        /// <summary>
        /// Nothing has been written to the project at this point, so a cancel leaves the
        /// BinaryProject exactly as it was loaded.
        /// </summary>
        private void OnCancel()
        {
            Continue = false;
            
            this.Close();
        }

        /// <summary>
        /// Closing through the dialog's own cancel path runs OnCancel too, so Continue also reads
        /// false in that case.
        /// </summary>
        public override ICommand CancelCloseCommand
        {
            get
            {
                return CancelCommand;
            }
        }
        #endregion

        #region Help

        public StandardCommand HelpCommand
        {
            get
            {
                if(_helpCommand == null)
                {
                    _helpCommand = new StandardCommand(() =>
                        {
                            // Opens the password-manager help topic through the root view model;
                            // the dialog stays open.
                            this.RootVM.ShowHelp(HelpTopic.SC10_2_PASSWORD_MANAGER);
                        });
                }
                return _helpCommand;
            }
        }

        #endregion

        #region SendToXM
        private StandardCommand _sendToXMCommand;
        public StandardCommand SendToXMCommand
        {
            get
            {
                if(_sendToXMCommand == null)
                {
                    // CanSave is the can-execute predicate; the property-changed handler tells the
                    // command to query it again after each edit.
                    _sendToXMCommand = new StandardCommand(this.OnSendToXM, this.CanSave);
                }
                return _sendToXMCommand;
            }
        }

        private bool isShowSaveAndSendButton = false;

        public bool ShowSaveAndSendButton
        {
            get { return isShowSaveAndSendButton; }
            set { Set(() => ShowSaveAndSendButton, ref isShowSaveAndSendButton, value); }
        }

        /// <summary>
        /// All three passwords must differ from each other and be exactly four characters long. A
        /// null password fails the check.
        /// </summary>
        public bool CanSave()
        {
            // The equality checks run before the null checks, and == compares strings ordinally
            // and case-sensitively. Example: "abcd", "ABCD", "wxyz" pass these three lines, while
            // "abcd", "abcd", "wxyz" fail on the first. Two null passwords are equal under ==, so
            // they fail here too.
            if (this.User1Password == this.User2Password) return false;
            if (this.User1Password == this.User3Password) return false;
            if (this.User2Password == this.User3Password) return false;
            // The null test comes first so that Length is never read on a null string.
            if (this.User1Password == null || this.User1Password.Length != Password.PASSWORD_SIZE_BYTES) return false;
            if (this.User2Password == null || this.User2Password.Length != Password.PASSWORD_SIZE_BYTES) return false;
            if (this.User3Password == null || this.User3Password.Length != Password.PASSWORD_SIZE_BYTES) return false;

            return true;
        }

        public void OnSendToXM()
        {
            // The values are copied before Close, so whoever reacts to the dialog closing already
            // finds them in the BinaryProject; this only changes the in-memory object.
            TransferToXM();            
            this.Close();
        }

        /// <summary>
        /// Continue is set before the project is written, so the caller can tell a confirm from a
        /// cancel after the dialog closes.
        /// </summary>
        private void TransferToXM()
        {
            Continue = true;
            
            // Passwords go through each user's Password.Value, while the permissions are plain
            // boolean properties on the user.
            _binaryProject.User1.Password.Value = this.User1Password;
            _binaryProject.User2.Password.Value = this.User2Password;
            _binaryProject.User2.AllowChangeConfiguration = this.User2ChangeConfig;
            _binaryProject.User2.AllowChangeNetworkSettings = this.User2ChangeNetwork;

            _binaryProject.User3.Password.Value = this.User3Password;
            _binaryProject.User3.AllowChangeConfiguration = this.User3ChangeConfig;
            _binaryProject.User3.AllowChangeNetworkSettings = this.User3ChangeNetwork;

            // Marks that the project now carries passwords, even when the values match the ones
            // loaded.
            _binaryProject.HasPassword = true;
        }

        /// <summary>
        /// Writes the root's confirmed model, not this dialog's binary project, to the binary
        /// project's file path; it does nothing when there is no confirmed model, no project or no
        /// path.
        /// </summary>
        private void SaveConfig()
        {
            if (this.RootVM.ModelConfirmed == null)
            {
                return;
            }
            
            if (_binaryProject is not null)
            {
                var FileInfo = _binaryProject.BinaryFilePath;
                if (FileInfo is not null)
                {
                    this.RootVM.ModelConfirmed.WriteToFile(FileInfo);
                }
            }
        }
        #endregion
    }
}
