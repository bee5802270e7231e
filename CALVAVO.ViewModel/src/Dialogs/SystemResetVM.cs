/*
 * Runs a device system reset after a network password check. The reset command prompts for any
 * user's password and, on continue, calls ResetSystem, which runs the device reset on a worker
 * thread. On success the dialog closes, the Ethernet connection is dropped, the available
 * controllers view opens and a success alert appears. On failure a communication failure dialog
 * shows the result.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;
using CALVAVO.Device;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Communication;
using CALVAVO.ViewModel.Messages;
using CALVAVO.Language;
using CALVAVO.ViewModel.Dialogs.EditProperties;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs
{
    public class SystemResetVM : DialogBase
    {
    private readonly DeviceManagerVM _deviceManager;
    private TextVM _resetStatusText = TextVM.FromTextKey(TextKey.RESET_STATUS);
    private StandardCommand _SystemResetCommand;
    private StandardCommand _okCommand = null;

    public SystemResetVM(DeviceManagerVM deviceManager)
    {
        if (deviceManager == null) throw new ArgumentNullException("deviceManager");
        _deviceManager = deviceManager;
    }

    public void ResetAndCheckAuthentication()
    {
        // The entered password and auth data are not used; continuing is enough to start the
        // reset.
        Action<string, AuthData> onContinue = (enteredPassword, lData) =>
        {
            ResetSystem();
        };

        UserPasswordVM.PromptForNetworkPassword(PasswordDemandType.ANY_USER, onContinue, RootVM.DeviceVM.Device, MessengerInstance);
    }
        
    public async void ResetSystem()
    {
        // RootVM is read before the await, so the callback below works with that same instance.
        RootVM root = RootVM;
        var result = await Task.Run(() => _deviceManager.Device.ResetSystem(CALVAVO.GaldeNo.MicrosResetType.SHOW_STARTUP_SCREEN));

        if (result.Success)
        {
            // The order is close, then disconnect, then the controller view, and the alert is
            // shown last.
            ViewModelBase.BeginInvoke(() =>
            {
                Close();

                root.DisconnectCurrentEthernetConnection();

                //Show available controller page
                root.InvokeAvailableControllersView();

                var message = new AlertVM(new FormatTextVM(new KeyTextVM(TextKey.EP_SYSTEM_RESET_SUCCESS)));
                message.HeaderText = new KeyTextVM(TextKey.MENU_SYSTEM_RESET);
                ShowDialog(message);
            });
        }
        else
        {
            ShowDialog(new CommFailureVM(result));
        }
    }

    public TextVM ResetStatusText
    {
        get
        {
            return _resetStatusText;
        }

        set
        {
            Set(() => ResetStatusText, ref _resetStatusText, value);
        }
    }

    public StandardCommand ResetSystemCommand
    {
        get
        {
            if (_SystemResetCommand == null)
                _SystemResetCommand = new StandardCommand(ResetAndCheckAuthentication);

            return _SystemResetCommand;
        }
    }

        public StandardCommand OkCommand
        {
            get
            {
                if (_okCommand == null)
                {
                    _okCommand = new StandardCommand(Close);
                    _okCommand.Label = TextVM.FromTextKey(TextKey.OK);
                }
                return _okCommand;
            }
        }


        /// <summary>
        /// Routing the standard close to OkCommand makes closing the window act like pressing OK.
        /// </summary>
        public override ICommand CancelCloseCommand
        {
            get { return OkCommand; }
        }

  }
}
