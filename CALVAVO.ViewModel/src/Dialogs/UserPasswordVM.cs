using GalaSoft.MvvmLight.Messaging;
using log4net;
using LocalizedText = CALVAVO.Language.TextKey;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Communication;
using CALVAVO.ViewModel.Messages;
using System;
using CALVAVO.Model.Services;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Generic;
using CALVAVO.Language;
using System.Windows;
using System.Threading.Tasks;
using CALVAVO.Device;
using CALVAVO.GaldeNo;

namespace CALVAVO.ViewModel.Dialogs
{
    /// <summary>
    /// View Model for a dialog used by the user to enter the Password that controlls access to the configuration.
    /// </summary>
    public class UserPasswordVM : DialogBase
    {
        #region Constructors

        private readonly PasswordDemandType _demandType;
        private readonly Action<string, AuthData> _onSuccess;
        private readonly XS26Device _device;
        private AuthData _loginData;

        private bool _isNetwork;
        public bool IsNetwork
        {
            get { return _isNetwork; }
            set { Set(() => IsNetwork, ref _isNetwork, value); }
        }

        /// <summary>
        /// A network password may be up to 31 characters and a local one up to 5. The value follows
        /// IsNetwork but raises no change notice of its own when IsNetwork changes.
        /// </summary>
        public ushort PasswordMaxLength
        {
            get { return (ushort)(IsNetwork ? 31 : 5); }
        }

        private string _enterPasswordText = "Enter Password ..";
        public string EnterPasswordText
        {
            get { return _enterPasswordText; }
            set { Set(() => EnterPasswordText, ref _enterPasswordText, value); }
        }

        /// <summary>
        /// The constructor is private so the dialog is only made through PromptForPassword or
        /// PromptForNetworkPassword. It starts in local mode; the network path switches it
        /// afterwards.
        /// </summary>
        private UserPasswordVM(PasswordDemandType demandType, Action<string, AuthData> onSuccess, XS26Device device)
        {
            _demandType = demandType;
            _onSuccess = onSuccess;
            _device = device;
            SetPasswordMode(false);
        }

        /// <summary>
        /// Set label for the password to enter using network password mode.
        /// </summary>
        /// <param name="isNetwork"></param>
        public void SetPasswordMode(bool isNetwork)
        {
            IsNetwork = isNetwork;
            if (_isNetwork)
            {
                // A DEMAND_USER1 demand gets its own prompt text in network mode; every other
                // demand uses the shared User 2 or 3 prompt.
                if (_demandType == PasswordDemandType.DEMAND_USER1)
                {
                    EnterPasswordText = (string)Translations.Current[RootVM.CurrentLanguage][TextKey.ModalText_EnterPassword_For_User3];
                }
                else
                {
                    EnterPasswordText = (string)Translations.Current[RootVM.CurrentLanguage][TextKey.ModalText_EnterPassword_For_User2or3];
                }
            }
            else
            {
                EnterPasswordText = (string)Translations.Current[RootVM.CurrentLanguage][TextKey.ModalText_EnterPassword];
            }
        }



        /// <summary>
        /// Prompt the user for the password.  
        /// When correct password is given the onSuccess method is called.  
        /// When the given password is incorrect or communications error dialog boxes are displayed with aproprate
        /// message.
        /// </summary>
        /// <param name="demandType">Type of password required</param>
        /// <param name="onSuccess">Method to call when the correct password is supplied.</param>
        /// <remarks>
        /// This method constructs the user password dialog box and places it into the RootVM for display.
        /// This method should only be called when ClientMode == Disconnected!
        /// </remarks>
        public static void PromptForPassword(
            PasswordDemandType demandType,
            Action<string, AuthData> onSuccess,
            XS26Device device,
            IMessenger messenger )
        {
            // Query for the password.  If no password is needed or the view configuration password matches call the 
            // on success method.
            var result = device.PasswordsRead();
            // A failed read of the stored passwords shows a communications failure dialog and
            // never calls onSuccess.
            if (!result.Success)
            {
                CommFailureVM vm = new CommFailureVM(result);
                messenger.Send(new ShowDialogMessage(vm));
                return;
            }

            // Viewing the configuration is let through with no prompt when User 1 does not require
            // a password for it; onSuccess then gets null for both the password and the login
            // data.
            if (demandType == PasswordDemandType.VIEW_CONFIG && !result.ReturnValue.User1.RequirePasswordToViewConfiguration)
            {
                onSuccess.Invoke(null, null);
                return;
            }

            // Build the dialog box
            UserPasswordVM vm2 = new UserPasswordVM(demandType, onSuccess, device);
            messenger.Send(new ShowDialogMessage(vm2));
        }

        /// <summary>
        /// Prompt the user for the network password.  
        /// When correct password is given the onSuccess method is called.  
        /// When the given password is incorrect or communications error dialog boxes are displayed with aproprate
        /// message.
        /// </summary>
        /// <param name="demandType">Type of password required</param>
        /// <param name="onSuccess">Method to call when the correct password is supplied.</param>
        /// <remarks>
        /// This method constructs the user password dialog box and places it into the RootVM for display.
        /// This method should only be called when ClientMode == Disconnected!
        /// </remarks>
        public async static void PromptForNetworkPassword(
            PasswordDemandType demandType,
            Action<string, AuthData> onSuccess,
            XS26Device device,
            IMessenger messenger)
        {

            // Login with no Password to find out level of access
            // This is "User1", then that access is all the user will need. 
            var loginResult = await Task.Run(() => device.NetworkLogin(NetworkLoginMode.qLogin, null));
            // Failure of the first, password-less login ends the flow after a communications
            // failure dialog.
            if (!loginResult.Success)
            {
                CommFailureVM vm = new CommFailureVM(loginResult);
                messenger.Send(new ShowDialogMessage(vm));
                return;
            }
            AuthData loginData = new AuthData()
            {
                canCConfig = loginResult.ReturnValue.CanChangeConfig,
                canCNetwork = loginResult.ReturnValue.CanChangeNetwork,
                AuthUser = loginResult.ReturnValue.GetAuthorizedUser()
            };

            // vm2 is built before the access checks because every branch that needs a prompt sends
            // this same instance.
            UserPasswordVM vm2 = new UserPasswordVM(demandType, onSuccess, device);
            vm2.SetPasswordMode(true);
            // Return the CC Firmware Level.
            // No User is used if a blank User 1 password was found on the device.
            // User 1 is used if user enters any password.
            // Users 2 and 3 are used if the user entered the correct User 2 or User 3 password.
            // If user needs to enter a password, vm2 is created. then use network login service again to pass username/password
            if (loginResult.ReturnValue.GetAuthorizedUser() != AUTH_USER.noOne && IsDemandTypeMatch(demandType, PasswordDemandType.ANY_USER))
            {
                onSuccess.Invoke(null, loginData);
                return;
            }
            else if (loginResult.ReturnValue.GetAuthorizedUser() == AUTH_USER.user1)
            {
                // An existing User 1 login is passed straight through for CHANGE_CONFIG or
                // CHANGE_NETWORK_SETTINGS. Any other demand falls to the second login processing
                // below.
                if (demandType == PasswordDemandType.CHANGE_CONFIG ||
                    demandType == PasswordDemandType.CHANGE_NETWORK_SETTINGS)
                {
                    onSuccess.Invoke(null, loginData);
                    return;
                }
            }
            else if (   loginResult.ReturnValue.GetAuthorizedUser() == AUTH_USER.user2 ||
                        loginResult.ReturnValue.GetAuthorizedUser() == AUTH_USER.user3
                    )
            {
                // For User 2 or 3, a missing network right is checked before a missing config
                // right, and either one shows the prompt. With both rights held, flow continues
                // below.
                if ( !loginResult.ReturnValue.CanChangeNetwork && 
                    (demandType & PasswordDemandType.CHANGE_NETWORK_SETTINGS) != 0)
                {
                    // network settings.
                    messenger.Send(new ShowDialogMessage(vm2));
                    return;
                }
                else if (!loginResult.ReturnValue.CanChangeConfig && 
                    (demandType & PasswordDemandType.CHANGE_CONFIG) != 0) 
                {
                    // change config
                    messenger.Send(new ShowDialogMessage(vm2));
                    return;
                }
            }
            else // noOne
            {
                // build the dialog box
                messenger.Send(new ShowDialogMessage(vm2));
                return;
            }

            // Having to User login twice, is odd, but it does cause User 1 into teh state 
            // and give us presedence later.
            try
            {
                // The processing runs with firstAuth true, so its privilege failures return false
                // without their own alert and the prompt is shown instead. Result blocks the UI
                // thread until the task finishes.
                if (!vm2.OnNetworkLoginResultProcessing(loginResult, null, true).Result)
                {
                    // build the dialog box
                    messenger.Send(new ShowDialogMessage(vm2));
                }
            }
            catch (Exception ex)
            {
                // Any exception in that processing is shown as a message box holding the exception
                // text, rather than escaping this async void method.
                string msg = ViewModelBase.GetTranslatedString(LocalizedText.DialogFailed_With_7002_7005)
                    + ex.Message;
                string title = ViewModelBase.GetTranslatedString(LocalizedText.MessageBox_Title_Alert);
                MessageBox.Show(msg, title);
            }
        }

        #endregion

        #region Properties

        string _password = string.Empty;
        public string Password { get { return _password; } set { _password = value; } }

        private StandardCommand _cancelCommand;
        public StandardCommand CancelCommand { get { return _cancelCommand ?? (_cancelCommand = new StandardCommand(Close)); } }
        public override ICommand CancelCloseCommand { get { return CancelCommand; } }

        private StandardCommand<Object> _okCommand;
        public StandardCommand<Object> OKCommand { get { return _okCommand ?? (_okCommand = new StandardCommand<Object>(OnOK)); } }
        /// <summary>
        /// OnOK expects the view to pass its PasswordBox as the command parameter and reads the
        /// password from it.
        /// </summary>
        public async void OnOK(Object parameter)
        {
            PasswordBox passwordBox = parameter as PasswordBox;

            string passwordAttempt = passwordBox.Password;
            if (_isNetwork)
            {
                // In network mode the dialog closes before the login is sent, and only a hash of
                // the typed password goes to the device.
                Close();
                byte[] passwordBytes = FlexBlock1.CalculateHashHex(passwordAttempt);
                OnNetworkLoginResultProcessing(await Task.Run(() => _device.NetworkLogin(NetworkLoginMode.qLogin_enterPassword, 
                    passwordBytes)), passwordAttempt, false);

            }
            else
            {
                // Local mode checks the password directly on the device. It is kept in Password
                // only when the check succeeds.
                var result = _device.CheckPassword(_demandType, passwordAttempt);

                // If password is correct open the door.
                if (result.Success)
                {
                    Password = passwordAttempt;
                }

                // Process results of password attempt.
                OnDone(result.Success ? CommResultState.Success : CommResultState.Failure, result.ReturnValue, passwordAttempt);
            }
        }

        /// <summary>
        /// Processing the result of the login service retrieving the launguage pack version
        /// Determine if the user is authoized to view or modify the required data.
        /// </summary>
        /// <param name="loginResult"></param>
        /// <returns>
        /// true - the caller needs to return
        /// false - the caller doesn't need to return, because something process in here
        /// </returns>
        public async Task<bool> OnNetworkLoginResultProcessing(ServiceResult<NetworkLoginService> loginResult, string passwordAttempt, bool firstAuth = false)
        {
            // If failed...
            if (!loginResult.Success)
            {
                // Success is always false here, so this reports a communications failure with no
                // password check done.
                OnDone(loginResult.Success ? CommResultState.Success : CommResultState.Failure,
                    PasswordResults.CHECK_NOT_DONE, passwordAttempt);
                return true;
            }
            _loginData = new AuthData()
            {
                canCConfig = loginResult.ReturnValue.CanChangeConfig,
                canCNetwork = loginResult.ReturnValue.CanChangeNetwork,
                AuthUser = loginResult.ReturnValue.GetAuthorizedUser()
            };

            var result = _device.PasswordsRead();
            if (!result.Success)
            {
                CommFailureVM vm = new CommFailureVM(result);
                MessengerInstance.Send(new ShowDialogMessage(vm));
                return true;
            }
            // The User 1 password read from the device is passed to onSuccess and OnDone here, not
            // the password the user typed.
            string user1Password = result.ReturnValue.User1.Password.Value;
            _loginData.User1Pin = user1Password;

            // If no User Protection, then open the gate to the BRC.
            if (loginResult.ReturnValue.GetAuthorizedUser() != AUTH_USER.noOne && IsDemandTypeMatch(_demandType, PasswordDemandType.ANY_USER))
            {
                _onSuccess.Invoke(user1Password, _loginData);
                return true;
            }
            // If Auth user for user1 tjhen the user will fit any protection
            if (loginResult.ReturnValue.GetAuthorizedUser() == AUTH_USER.user1)
            {
                _onSuccess.Invoke(user1Password, _loginData);
                return true;
            }
            // Either user2 or user3, have to check the address of demand against netowrk1: can change network 
            // and netowrk2: can change config
            else if (IsUser2or3(loginResult.ReturnValue.GetAuthorizedUser()))
            {
                // User2 and User3 cannot change user1 password
                if (IsDemandTypeMatch(_demandType, PasswordDemandType.DEMAND_USER1) ||
                    IsDemandTypeMatch(_demandType, PasswordDemandType.RESET_FACTORY_DEFAULT))
                {
                    // With firstAuth set, the caller shows the prompt itself, so the
                    // insufficient-privilege alert is suppressed.
                    if (!firstAuth)
                    {
                        OnDone(CommResultState.Success,PasswordResults.INSUFFICIENT_PRIVILEDGE, user1Password);
                    }
                    return false;
                }
                // Reaching this point means the user is User 2 or 3, which is the precondition of
                // CheckDemandForUser2and3.
                PasswordResults results = CheckDemandForUser2and3(_demandType, loginResult);
                if ( results == PasswordResults.INSUFFICIENT_PRIVILEDGE)
                {
                    if (!firstAuth)
                    {
                        OnDone(CommResultState.Success, results, user1Password);
                    }
                    return false;
                }
                else
                {
                    // Success calls onSuccess through OnDone. This path also closes the dialog,
                    // even on the first login.
                    OnDone(CommResultState.Success, results, user1Password);
                    return true;
                }
            }
            else // noOne
            {
                if (!firstAuth)
                {
                    OnDone(CommResultState.Success, PasswordResults.INCORRECT_PASSWORD, user1Password);
                }
                return false;
            }
        }

        /// <summary>
        /// Return the status from demandDb and user attributes.
        /// Exception: if not on user2 or user3.
        /// </summary>
        /// <param name="demandDb"></param>
        /// <param name="loginResult"></param>
        /// <returns></returns>
        public static PasswordResults CheckDemandForUser2and3(
            PasswordDemandType demandDb, ServiceResult<NetworkLoginService> loginResult)
        {
            // Throws when the login user is User 1 or no one; callers must first check IsUser2or3.
            if ((loginResult.ReturnValue.GetAuthorizedUser() == AUTH_USER.user1) ||
                (loginResult.ReturnValue.GetAuthorizedUser() == AUTH_USER.noOne))
            {
                throw (new Exception(@"CheckDemandForUser2and3() Must not call if NOT user2 or user3."));
            }

            bool results = true;
            // check for illegal state.
            foreach (var demand in DemandTypeToList(demandDb))
            {
                // Only the CHANGE_CONFIG and CHANGE_NETWORK_SETTINGS flags are checked. Other
                // flags, such as FIRMWARE_UPDATE, pass for User 2 or 3.
                if (demand == PasswordDemandType.CHANGE_CONFIG && !loginResult.ReturnValue.CanChangeConfig)
                {
                    results = false;
                    break;
                }
                if (demand == PasswordDemandType.CHANGE_NETWORK_SETTINGS && !loginResult.ReturnValue.CanChangeNetwork)
                {
                    results = false;
                    break;
                }
            }
            if (results)
            {
                return PasswordResults.SUCCESS;
            }
            else
            {
                return PasswordResults.INSUFFICIENT_PRIVILEDGE;
            }
        }

        public static bool IsDemandTypeMatch(PasswordDemandType demandDb, PasswordDemandType reqType)
        {
            // The demand types are combined as bit flags. A match means the two values share at
            // least one set bit.
            if ((demandDb & reqType) != 0)
            {
                return true;
            }
            return false;
        }

        public static bool IsUser2or3(AUTH_USER user)
        {
            if( user == AUTH_USER.user2 ||
                user == AUTH_USER.user3)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The list keeps a fixed order of known flags. Set bits for any other demand type are left
        /// out.
        /// </summary>
        public static List<PasswordDemandType> DemandTypeToList(PasswordDemandType demandDb)
        {
            List<PasswordDemandType> results = new List<PasswordDemandType>();
            if (IsDemandTypeMatch(demandDb, PasswordDemandType.CHANGE_CONFIG))
            {
                results.Add(PasswordDemandType.CHANGE_CONFIG);
            }
            if (IsDemandTypeMatch(demandDb, PasswordDemandType.CHANGE_NETWORK_SETTINGS))
            {
                results.Add(PasswordDemandType.CHANGE_NETWORK_SETTINGS);
            }
            if (IsDemandTypeMatch(demandDb, PasswordDemandType.DEMAND_USER1))
            {
                results.Add(PasswordDemandType.DEMAND_USER1);
            }
            if (IsDemandTypeMatch(demandDb, PasswordDemandType.RESET_FACTORY_DEFAULT))
            {
                results.Add(PasswordDemandType.RESET_FACTORY_DEFAULT);
            }

            if (IsDemandTypeMatch(demandDb, PasswordDemandType.FIRMWARE_UPDATE))
            {
                results.Add(PasswordDemandType.FIRMWARE_UPDATE);
            }
            return results;
        }
        #endregion


        #region OnResetPasswordCommand

        public StandardCommand OnPasswordRecoveryCommand
        {
            get { return _PasswordRecoveryCommand ?? (_PasswordRecoveryCommand = new StandardCommand(OnPasswordRecovery)); }
        }
        private StandardCommand _PasswordRecoveryCommand;

        /// <summary>
        /// Close normal password box, and navigate user to do password recovery.
        /// </summary>
        private void OnPasswordRecovery()
        {
            // Password recovery is only offered for the local password. The network mode shows a
            // not-supported message and keeps the dialog open.
            if( IsNetwork )
            {
                MessageBox.Show(GetTranslatedString(LocalizedText.CC_Password_Recovery_Not_Supported));
                return;
            }
            Close();
            RootVM.OpenPasswordRecovery();
        }
        #endregion

        #region OnDonePasswordCheck

        /// <summary>
        /// Common processing for after password check
        /// </summary>
        /// <param name="commResult">Indicates result of communications attempt</param>
        /// <param name="passwordResult">Indication of the password check</param>
        private void OnDone(
            CommResultState commResult, PasswordResults passwordResult, string enteredPassword)
        {
            // Close the dialog, since the password was correct.
            Close();
            // The dialog is closed before any branch, so failures show an alert in its place
            // rather than leaving the prompt open.
            switch (commResult)
            {
                case CommResultState.Failure:
                    ShowDialog(new AlertVM(new CALVAVO.ViewModel.Text.KeyTextVM(LocalizedText.Alert_Communications_Error)));
                    break;
                case CommResultState.Aborted:
                    ShowDialog(new AlertVM(new CALVAVO.ViewModel.Text.KeyTextVM(LocalizedText.Alert_Communications_Cancelled)));
                    break;
                case CommResultState.Success:
                    switch (passwordResult)
                    {
                        case PasswordResults.SUCCESS:
                            // -------------------- Success -------------------- 
                            _onSuccess.Invoke(enteredPassword, _loginData);
                            break;
                        case PasswordResults.INCORRECT_PASSWORD:
                            ShowDialog(new AlertVM(new CALVAVO.ViewModel.Text.KeyTextVM(LocalizedText.InvalidCurrentPasswordAttempt)));
                            break;
                        case PasswordResults.INSUFFICIENT_PRIVILEDGE:
                            ShowDialog(new AlertVM(new CALVAVO.ViewModel.Text.KeyTextVM(LocalizedText.LABEL_INSUFFICIENT_PRIVILEDGE)));
                            break;
                        default:
                            // A password or communications result not handled here throws.
                            throw new Exception("Invalid Password Result");
                    }
                    break;
                default:
                    throw new Exception("Invalid comm Result");
            }
        }
        #endregion
    }
}
