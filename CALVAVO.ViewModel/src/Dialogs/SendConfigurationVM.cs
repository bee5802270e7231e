/*
 * Sends a configuration, or a factory default, to a device and shows the progress and result
 * dialogs. Each send first runs with a null password, which opens a password prompt whose callback
 * re-enters the same method with the entered password; only that second pass closes this dialog
 * and contacts the device. OnSendConfiguration sends RootVM.ModelConfirmed as it is when that
 * exists, and otherwise converts and sends the project, possibly after asking which items to
 * write. Completed handlers on the returned progress object update the dialogs, and
 * ResetFactoryDefaultSuccessVM can start a system reset when it is closed over an Ethernet
 * connection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;

using CALVAVO.GaldeNo;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Property;
using CALVAVO.Model.Services;
using CALVAVO.Networking;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Communication;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs
{
    /// <summary>
    /// The viewmodel used to send configuration to device
    /// </summary>
    public class SendConfigurationVM : DialogBase
    {
        #region Private Variables

        /// <summary>
        /// _project is set only by the project constructor and _binaryProject only by the binary
        /// constructor, so each constructor leaves the other field null.
        /// </summary>
        private readonly Project _project;
        private readonly XS26Device _device;
        private readonly BinaryProject _binaryProject;
        #endregion #region Private Variables
        /// <summary>
        /// The viewmodel used to send a binary configuration to device
        /// </summary>
        /// <param name="binProject"></param>
        /// <param name="device"></param>
        public SendConfigurationVM(BinaryProject binProject, XS26Device device)
            : base()
        {
            _binaryProject = binProject;
            _device = device;
        }
         /// <summary>
        /// The viewmodel used to send a project configuration to device
        /// </summary>
        /// <param name="project"></param>
        /// <param name="device"></param>
        public SendConfigurationVM(Project project, XS26Device device)
            : base()
        {
            _project = project;
            _device = device;
        }

        #region Commands
        /// <summary>
        /// Represents whether ethernet is enabled In summary
        /// </summary>
        public bool IsEthernetEnabled
        {
            get
            {
                return _project.IsEthernetEnabled;
            }
            // Writes are ignored, so like the other display properties below the value is always
            // read back from the project.
            set { }
        }

        /// <summary>
        /// Represents configuration name In summary
        /// </summary>
        public string ConfigurationName
        {
            get
            {
                return _project.ConfigurationName;
            }
            set { }
        }

        /// <summary>
        /// Represents project name In summary
        /// </summary>
        public string ProjectName
        {
            get
            {
                return _project.ProjectName;
            }
            set { }
        }

        /// <summary>
        /// Represents Author In summary
        /// </summary>
        public string Author
        {
            get
            {

                return _project.Author;
            }
            set { }
        }

        /// <summary>
        /// Represents DateConfirmed In summary 
        /// </summary>
        public string DateConfirmed
        {
            // Computed at each read from the current local date in the current culture's short
            // date format; nothing is stored.
            get { return DateTime.Now.ToShortDateString(); }
            set { }
        }

        public string ConfigurationCRC
        {
            // Uses the binary passed to the constructor when there is one, else converts the
            // project again on every read; the CRC is written in uppercase hex with an h suffix,
            // so 6699 becomes 1A2Bh.
            get { return string.Format("{0:X}h", (_binaryProject ?? BinaryProject.CreateFromProject(_project)).ConfigurationCRC); }
            set { }
        }

        public string ConfiguredBy
        {
            get { return _project.Author; }
            set { }
        }

        public string IPAddress
        {
            // The three address properties return the text form of the project's Ethernet
            // settings, not the values currently on the device.
            get { return _project.EthernetProperties.EthernetSettings.IPAddress.Text; }
            set { }
        }

        public string SubnetMask
        {
            get { return _project.EthernetProperties.EthernetSettings.SubnetMask.Text; }
            set { }
        }

        public string GatewayAddress
        {
            get { return _project.EthernetProperties.EthernetSettings.GatewayAddress.Text; }
            set { }
        }

        public LinkOptionType LinkSpeed
        {
            get { return _project.EthernetProperties.EthernetSettings.LinkOption; }
            set { }
        }

        public string DeviceName
        {
            // Shows the configuration name, the same value as ConfigurationName.
            get { return _project.ConfigurationName; }
            set { }
        }

        public string MacID
        {
            // Unlike the other values this one comes from the connected device; the
            // null-conditional operator yields null when the device has no network properties.
            get { return _device.NetworkProperties?.EthernetSettings.MacAddress.ToString(); }
            set { }
        }

        private StandardCommand _sendConfigurationCommand;
        /// <summary>
        /// Represents send configuration In summary 
        /// </summary>
        /// 
        public StandardCommand SendConfigurationCommand
        {
            get
            {
                // Created on first read and then reused, so the view binds to one instance whose
                // CanExecute is CanSendConfiguration.
                if (_sendConfigurationCommand == null)
                {
                    _sendConfigurationCommand = new StandardCommand(OnSendConfiguration, CanSendConfiguration);
                }

                return _sendConfigurationCommand;
            }
        }

        /// <summary>
        /// Method use to send configuration
        /// </summary>
        public void OnSendConfiguration()
        {
            // Sends the configuration without network settings and with no password yet, so the
            // call goes first to the password prompt.
            OnSendConfiguration(false, null, null, null);
        }

        /// <summary>
        /// First pass (configModePassword null) prompts and returns; the second pass, called back
        /// by the prompt, does the send. When setModelWorkerThread is given it receives the
        /// confirmed result, and aData says which user authenticated.
        /// </summary>
        public void OnSendConfiguration(bool sendNetwork, string configModePassword,
            BackgroundWorker setModelWorkerThread, AuthData aData = null)
        {
            // Captured by the lambdas below, so a change made in one branch is seen by the
            // handlers that run later.
            bool needSetPassword = false;
            
            if (configModePassword == null)
            {
                // A configuration change is always requested; the network-settings change is OR-ed
                // in only when sendNetwork is true, giving CHANGE_CONFIG | CHANGE_NETWORK_SETTINGS
                // for the config-and-network command.
                PasswordDemandType pwdDemand = PasswordDemandType.CHANGE_CONFIG;

                if(sendNetwork)
                {
                    pwdDemand |= PasswordDemandType.CHANGE_NETWORK_SETTINGS;
                }

                // TCP clients get the network password prompt and all others the ordinary one;
                // both callbacks re-enter this method with the same arguments plus the entered
                // password and authentication data.
                if (_device.GaldeNoClient.Type == ClientType.TCP)
                {
                    UserPasswordVM.PromptForNetworkPassword(pwdDemand, (pwd, authData) =>
                      {
                          OnSendConfiguration(sendNetwork, pwd, setModelWorkerThread, authData);
                      }, _device, MessengerInstance);
                }
                else
                {
                    UserPasswordVM.PromptForPassword(pwdDemand, (pwd, authData) =>
                      {
                          OnSendConfiguration(sendNetwork, pwd, setModelWorkerThread, authData);
                      }, _device, MessengerInstance);
                }  
                // Returns without sending; the send happens only in the re-entered call, so if the
                // prompt never calls back nothing is sent and this dialog stays open.
                return;
            }
            // Closes this dialog before sending; the progress and selection dialogs that follow
            // are separate dialogs.
            Close();

            // Shared between the completion handler and the Save As command: it holds the binary
            // received on success, and the command does nothing while it is still null.
            BinaryProject confirmedBinaryToSave = null;
            ConfirmVM confirmVM = null;

            // Factory handed to the device send; each call creates a ConfirmVM for the given
            // binary and stores it in confirmVM, so the completion handler can tell whether a
            // confirmation was created and answered.
            Func<BinaryProject, ConfirmVM> getConfirmDialog=
                (BinaryProject bp) =>
                {
                    confirmVM = new ConfirmVM(bp);
                    return confirmVM;
                };

            CommProgress<BinaryProject> progress = null;
            // A non-null confirmed model selects the binary path below; null falls back to
            // converting and sending _project through SendConfig.
            BinaryProject binProject = RootVM.ModelConfirmed;

            // Runs the project send: SendNetwork says whether network settings go with it and
            // ShowProgress whether a progress dialog tracks it. Nothing runs until it is invoked
            // at the end of this method.
            var SendConfig = new Action<bool, bool>(
            (bool SendNetwork, bool ShowProgress) =>
                {
                    // Conversion and rule-check errors surface as exceptions from this call; each
                    // is shown in an error dialog and the action returns before any progress
                    // dialog or reset flag is set.
                    try
                    {
                        progress = _device.SendConfig(_project, SendNetwork, getConfirmDialog, configModePassword);

                    }
                    catch (BinaryProject.ParseProjectException ppe)
                    {
                        // The project could not be converted to a binary.
                        ExceptionDialogVM errVm = new ExceptionDialogVM(ppe,
                        new KeyTextVM(TextKey.RecordMsg_PROJECT_TO_BINARY_FAILED), true, false, true);
                        this.ShowDialog(errVm);
                        return;
                    }
                    catch (BinaryProject.BinaryRuleCheckException brce)
                    {
                        // The configuration is not valid.
                        ExceptionDialogVM errVm = new ExceptionDialogVM(brce,
                        new KeyTextVM(TextKey.RecordMsg_CONFIG_NOT_VALID), true, false, true);
                        this.ShowDialog(errVm);
                        return;
                    }

                if (ShowProgress)
                {
                    CommProgressVM progressDialog = new CommProgressVM(progress);

                    // Sending Config ...
                    progressDialog.HeaderText = TextVM.FromTextKey(TextKey.RecordMsg_CONFIG_EXPORTED_TITLE);

                    this.ShowDialog(progressDialog);

                    // Registered after the dialog is shown; it decides the final state of the
                    // dialog from the completion type and the confirmation result.
                    progress.Completed += (object s, CommProgressCompletedEventArgs<BinaryProject> e) =>
                    {
                        // A successful baud-rate update completion executes the dialog's cancel
                        // command instead of reporting a sent configuration.
                        if(e.CompletionInfo.CompletionType == ServiceCompletionType.Success &&
                            e.CompletionInfo.ServiceType == ServiceType.UPDATE_BAUD_RATE)
                        {
                            progressDialog.CancelCloseCommand.Execute(null);
                        }
                        else if (e.Success)
                        {
                            // A non-null confirmVM means the confirm dialog was created during the
                            // send; without one, success just reports the configuration as sent.
                            if (confirmVM != null)
                            {
                                if (confirmVM.DidConfirm)
                                {
                                    // The default PIN is shown only when the password equals the
                                    // fixed value compared here, the device reports user 1 and the
                                    // link is not Ethernet; the password itself is handed to the
                                    // dialog as User1Pin.
                                    progressDialog.ShowDefaultPin = configModePassword == "1901" && _device.IsUser1 && !RootVM.DeviceVM.IsEthernetConnection();
                                    progressDialog.User1Pin = configModePassword;

                                    // The non-short-circuit & evaluates both sides; the sent
                                    // message is suppressed only when IsSC10 and needSetPassword
                                    // are both true.
                                    if(!(RootVM.IsSC10 & needSetPassword))
                                    {
                                        progressDialog.MessageAreaText = TextVM.FromTextKey(TextKey.RecordMsg_CONFIG_SENT);
                                    }

                                    confirmedBinaryToSave = e.Result;

                                    // Add 'Save as..' button
                                    if (!needSetPassword)
                                    {
                                        // The Save As command asks for a file, deletes any
                                        // existing file at that path, writes the confirmed binary,
                                        // adopts the file as ModelFile only if none is set, and
                                        // closes the progress dialog. Cancelling the file choice
                                        // leaves everything unchanged.
                                        StandardCommand command = new StandardCommand
                                            (
                                                () =>
                                                {
                                                    if (confirmedBinaryToSave == null)
                                                    {
                                                        return;
                                                    }

                                                    var putFileInfo = RootVM.DialogProvider.GetSaveFileConfirmed(
                                                        RootVM.RecentFileProvider.LastDirectory, "");
                                                    if (putFileInfo != null)
                                                    {
                                                        if (putFileInfo.Exists)
                                                            putFileInfo.Delete();

                                                        RootVM.WriteConfirmedConfig(confirmedBinaryToSave, putFileInfo);
                                                        if (RootVM.ModelFile == null)
                                                            RootVM.ModelFile = putFileInfo;

                                                        if (progressDialog != null)
                                                            progressDialog.Close();
                                                    }
                                                }
                                            );

                                        command.Label = new KeyTextVM(TextKey.MenuItem_FILE_SAVE_AS);

                                        // The first command is taken as the cancel button;
                                        // removing it and adding it back after the new command
                                        // puts Save As before Cancel. The list must hold at least
                                        // one command here.
                                        var cancelButton = progressDialog.Commands[0];

                                        progressDialog.Commands.Remove(cancelButton);
                                        progressDialog.Commands.Add(command);
                                        progressDialog.Commands.Add(cancelButton);
                                    }

                                    // With a worker, the result and needSetPassword are packed
                                    // into its argument and processed in the background; without
                                    // one, the model is replaced right here.
                                    if (setModelWorkerThread != null)
                                    {
                                        var spta = new SetModelWorkerThreadArgument();
                                        spta.Project = e.Result;
                                        spta.NeedSetPassword = needSetPassword;

                                        setModelWorkerThread.RunWorkerAsync(spta);
                                    }
                                    else
                                    {
                                        // ModelFile is read before ModelSetFromBinary and written
                                        // back afterwards, so the model keeps the same file
                                        // reference; the current Ethernet properties are passed
                                        // along with the received binary.
                                        var file = RootVM.ModelFile;
                                        var prop = RootVM.Model.EthernetProperties;
                                        RootVM.ModelSetFromBinary(e.Result, prop);
                                        RootVM.ModelFile = file;

                                        if(needSetPassword)
                                        {
                                            RootVM.DeviceVM.NeedSetPassword = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // The user declined the confirmation, so the progress dialog
                                    // is dismissed through its cancel command.
                                    progressDialog.CancelCloseCommand.Execute(null);
                                }
                            }
                            else
                            {
                                progressDialog.MessageAreaText = TextVM.FromTextKey(TextKey.RecordMsg_CONFIG_SENT);
                            }
                        }
                        else
                        {
                            // On failure the progress dialog is dismissed and a CommFailureVM
                            // built from the completion arguments reports the error.
                            progressDialog.CancelCloseCommand.Execute(null);
                            CommFailureVM commFailureDlg = new CommFailureVM(e);
                            ShowDialog(commFailureDlg);
                        }
                    };
                }

                // Set as soon as the send has been started, not on completion, and only for
                // Ethernet connections; a conversion or rule-check error returns earlier and skips
                // it.
                if(RootVM.DeviceVM.IsEthernetConnection())
                {
                    RootVM.AllowSystemReset = true;
                }
            });


            bool showProgress = true;

            // Binary path: sends RootVM.ModelConfirmed as it is, with the allowed options narrowed
            // by the authentication data.
            if (binProject != null)
            {
                if (needSetPassword)
                {
                    RootVM.DeviceVM.NeedSetPassword = true;
                }

                // Defaults allow everything; they stay that way when aData is null or the
                // authenticated user is AUTH_USER_1.
                bool canCNetwork = true;
                bool canCConfig = true;
                bool showPw = true;

                if (aData != null)
                {
                    if (aData.AuthUser == AUTH_USER.AUTH_USER_1)
                    {
                        canCNetwork = true;
                        canCConfig = true;
                        showPw = true;
                    }
                    else
                    {
                        // Any other user keeps only the network permission from aData, loses
                        // configuration rights and the password option, and cannot set a password,
                        // so needSetPassword is cleared.
                        canCNetwork = aData.canCNetwork;
                        canCConfig = false;
                        showPw = false;

                        if (needSetPassword)
                        {
                            needSetPassword = false; // Only Auth-User can change password
                        }
                    }
                }

                // The selection dialog appears only when there is a choice to make, network or
                // password; otherwise the binary is sent alone with both flags false.
                if (sendNetwork || needSetPassword)
                {
                    WriteConfigItemsSelectVM selectVm = new WriteConfigItemsSelectVM(sendNetwork, canCNetwork, needSetPassword, canCConfig);
                    selectVm.ShowPassword = showPw;

                    MessengerInstance.Send(new ShowDialogMessage(selectVm));
                    // Subscribed after the dialog message is sent; the send happens only when the
                    // dialog closes with DidContinue, using the user's network and password
                    // choices.
                    selectVm.RequestClose += (s1, e1) =>
                    {
                        if (selectVm.DidContinue)
                        {
                            progress = _device.SendBinaryConfig(binProject, configModePassword, selectVm.SendNetwork, selectVm.SendPassword);

                            if (needSetPassword)
                            {
                                // Once a send including the password choice has started, the
                                // pending password demand is cleared both on the device view model
                                // and in the local flag.
                                RootVM.DeviceVM.NeedSetPassword = false;
                                needSetPassword = false;
                            }
                            var prgDlg = ShowProgressDialog(progress);
                            // Set on both binary send paths; the project send through SendConfig
                            // does not set it.
                            prgDlg.AllowResetAfterClose = true;
                        }
                    };
                }
                else
                {
                    progress = _device.SendBinaryConfig(binProject, configModePassword, false, false);
                    var prgDlg = ShowProgressDialog(progress);
                    prgDlg.AllowResetAfterClose = true;
                }
            }
            else
            {
                // Project path: with network requested the user first confirms, with network
                // allowed and the configuration and password options off; the user's choice
                // replaces sendNetwork when continuing.
                if (sendNetwork)
                {
                    WriteConfigItemsSelectVM selectVm = new WriteConfigItemsSelectVM(sendNetwork, true, false, false);
                    selectVm.ShowPassword = false;

                    MessengerInstance.Send(new ShowDialogMessage(selectVm));
                    selectVm.RequestClose += (s1, e1) =>
                    {
                        if (selectVm.DidContinue)
                        {
                            SendConfig(selectVm.SendNetwork, showProgress);
                        }
                    };
                }
                else
                {
                    // Without network the project is sent immediately, with progress shown.
                    SendConfig(sendNetwork, showProgress);
                }
            }
        }

        /// <summary>
        /// Shows a progress dialog for a binary or factory send and handles its completion; with
        /// AutoClose true a successful send sets the sent message and then closes the dialog.
        /// </summary>
        private CommProgressVM ShowProgressDialog(CommProgress<BinaryProject> progress, bool AutoClose = false)
        {
            CommProgressVM progressDialog = new CommProgressVM(progress);
            // Sending Config ...
            progressDialog.HeaderText = TextVM.FromTextKey(TextKey.RecordMsg_CONFIG_EXPORTED_TITLE);
            this.ShowDialog(progressDialog);
            progress.Completed += (object s, CommProgressCompletedEventArgs<BinaryProject> e) =>
            {
                if (e.CompletionInfo.CompletionType == ServiceCompletionType.Success &&
                    e.CompletionInfo.ServiceType == ServiceType.UPDATE_BAUD_RATE)
                {
                    progressDialog.CancelCloseCommand.Execute(null);
                }
                else if (e.Success)
                {
                    progressDialog.MessageAreaText = TextVM.FromTextKey(TextKey.RecordMsg_CONFIG_SENT);
                    if (AutoClose)
                    {
                        progressDialog.Close();
                    }
                }
                else
                {
                    progressDialog.CancelCloseCommand.Execute(null);
                    CommFailureVM commFailureDlg = new CommFailureVM(e);
                    ShowDialog(commFailureDlg);
                }
            };

            return progressDialog;
        }

        /// <summary>
        /// Method use Check to can send configuration
        /// </summary>
        /// <returns></returns>
        private bool CanSendConfiguration()
        {
            // Both send commands are enabled only while the project has zero build errors.
            return (_project.BuildErrors.Count == 0);
        }

        private StandardCommand _sendConfigAndNetworkCommand;
        /// <summary>
        /// Represents send config And network In summary
        /// </summary>
        /// 
        public StandardCommand SendConfigAndNetworkCommand
        {
            get
            {
                if (_sendConfigAndNetworkCommand == null)
                {
                    _sendConfigAndNetworkCommand = new StandardCommand(OnSendConfigAndNetwork, CanSendConfigAndNetwork);
                }

                return _sendConfigAndNetworkCommand;
            }
        }

        /// <summary>
        /// Method use to send config and network
        /// </summary>
        public void OnSendConfigAndNetwork()
        {
            // Same flow as OnSendConfiguration but also requests the network-settings change,
            // which in turn decides whether the item selection dialog appears.
            OnSendConfiguration(true, null, null, null);
        }

        /// <summary>
        /// Method use Check to can send config and network
        /// </summary> 
        /// <returns></returns>
        private bool CanSendConfigAndNetwork()
        {
            return CanSendConfiguration();
        }

        private StandardCommand _cancelCommand;

        /// <summary>
        /// Represents cancel command In summary 
        /// </summary> 
        public StandardCommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    // Cancel just closes this dialog.
                    _cancelCommand = new StandardCommand(Close);
                }

                return _cancelCommand;
            }
        }
        /// <summary>
        /// The base class's close command maps to the same cancel instance, so both close paths
        /// behave alike.
        /// </summary>
        public override ICommand CancelCloseCommand => CancelCommand;
        #endregion //Commands

        /// <summary>
        /// Same two-pass password flow as OnSendConfiguration with a RESET_FACTORY_DEFAULT demand;
        /// the authentication data from the prompt is not used here.
        /// </summary>
        public void OnFactoryDefault(string configModePassword)
        {
            if (configModePassword == null)
            {
                PasswordDemandType pwdDemand = PasswordDemandType.RESET_FACTORY_DEFAULT;

                if (_device.GaldeNoClient.Type == ClientType.TCP)
                {
                    UserPasswordVM.PromptForNetworkPassword(pwdDemand, (pwd, lData) =>
                    {
                        OnFactoryDefault(pwd);
                    }, _device, MessengerInstance);
                }
                else
                {
                    UserPasswordVM.PromptForPassword(pwdDemand, (pwd, lData) =>
                    {
                        OnFactoryDefault(pwd);
                    }, _device, MessengerInstance);
                }

                return;
            }

            Close();

            // Sends the factory configuration using _binaryProject, which only the binary
            // constructor sets; the progress dialog closes itself on success.
            var progress = _device.SendFactoryConfig(_binaryProject, configModePassword);
            ShowProgressDialog(progress, true);


            // A second Completed handler, next to the one added by ShowProgressDialog, rebuilds
            // the model and shows the reset result.
            progress.Completed += (object s, CommProgressCompletedEventArgs<BinaryProject> e) =>
            {
                if (e.Success)
                {
                    // The current Ethernet properties are kept, with the CveEnabled and LveEnabled
                    // flags turned off, and passed with the returned binary when the model is
                    // rebuilt.
                    Owner originalEthernetProperties = RootVM.Model.EthernetProperties;

                    originalEthernetProperties.EthernetSettings.CveEnabled = originalEthernetProperties.EthernetSettings.LveEnabled = false;

                    // The rebuild is queued from a pool thread through ViewModelBase.BeginInvoke,
                    // so this handler does not wait for it and goes on to show the success dialog.
                    Task.Run(() =>
                    {
                        ViewModelBase.BeginInvoke(() =>
                        {
                            RootVM.ModelSetFromBinary(e.Result, originalEthernetProperties);
                        });
                    });

                    ResetFactoryDefaultSuccessVM successDlg = new ResetFactoryDefaultSuccessVM();
                    // Makes closing the success dialog start a system reset when connected over
                    // Ethernet.
                    successDlg.AllowResetAfterClose = true;
                    ShowDialog(successDlg);

                    if (RootVM.DeviceVM.IsEthernetConnection())
                    {
                        RootVM.AllowSystemReset = true;
                    }
                }
                else
                {
                    CommFailureVM commFailureDlg = new CommFailureVM(e);
                    ShowDialog(commFailureDlg);
                }
            };
        }
    }

    /// <summary>
    /// Success dialog after a factory reset; its only action closes it and can start a system
    /// reset.
    /// </summary>
    public class ResetFactoryDefaultSuccessVM : DialogBase
    {
        #region Private Variables
        /// <summary>
        /// False by default; when true and the connection is Ethernet, closing executes
        /// RootVM.SystemResetCommand.
        /// </summary>
        public bool AllowResetAfterClose = false;
        #endregion //Private Variables
        #region Commands

        private StandardCommand _cancelCommand;
        /// <summary>
        /// Represents cancel command In summary 
        /// </summary> 
        public StandardCommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new StandardCommand(OnClose);
                }

                return _cancelCommand;
            }
        }

        /// <summary>
        /// Closes first and only then executes the reset, so the dialog is gone before the reset
        /// command runs.
        /// </summary>
        public void OnClose()
        {
            Close();
            if (AllowResetAfterClose && RootVM.DeviceVM.IsEthernetConnection())
            {
                RootVM.SystemResetCommand.Execute(null);
            }
        }

        /// <summary>
        /// The base class's close command maps to the same instance, so every close path goes
        /// through OnClose.
        /// </summary>
        public override ICommand CancelCloseCommand => CancelCommand;
        #endregion //Commands
    }
    }
