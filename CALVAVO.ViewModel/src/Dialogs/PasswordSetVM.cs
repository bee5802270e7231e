/*
 * A dialog that collects a PIN and applies it to the connected controller. Confirming closes the
 * dialog, then repeats an OK/Cancel message until a device is connected, and then passes User1Pin
 * to DeviceVM.OnPassword. Cancelling, either at the message or on the dialog, leads to
 * ResetControllerInfoVM.
 */
using System;
using System.Windows.Forms;
using System.Windows.Input;
using CALVAVO.Model;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Communication;
using CALVAVO.ViewModel.Text;
using CALVAVO.ViewModel.WiringDiagram;

namespace CALVAVO.ViewModel.Dialogs
{
    public class PasswordSetVM : DialogBase
    {
        /// <summary>
        /// A plain auto property with no change notification; it is only read when the confirm
        /// action runs.
        /// </summary>
        public String User1Pin { get; set; }
        public StandardCommand ConfirmCommand
        {
            get
            {
                return new StandardCommand(() =>
                {
                    Close();
                    // Each OK re-checks the connection. Cancel shows ResetControllerInfoVM and
                    // returns without setting a password.
                    while (RootVM.DeviceVM.Device == null)
                    {
                        if (MessageBox.Show("The controller has be to connected to change passwords.", "", MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.Cancel)
                        {
                            var vm = new ResetControllerInfoVM();
                            ShowDialog(vm);
                            return;
                        }
                    }
                    RootVM.DeviceVM.OnPassword(User1Pin);
                });
            }
        }
        public override ICommand CancelCloseCommand
        {
            get
            {
                return new StandardCommand(OnCancel);
            }
        }

        private void OnCancel()
        {
            Close();
            // Clears the User1 flag when a device is connected.
            if (RootVM.DeviceVM.Device != null)
                RootVM.DeviceVM.Device.IsUser1 = false;
            var vm = new ResetControllerInfoVM();
            ShowDialog(vm);
        }
    }
}
