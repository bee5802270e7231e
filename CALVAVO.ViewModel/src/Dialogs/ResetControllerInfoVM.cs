/*
 * An information dialog that PasswordSetVM opens. Closing it clears NeedSetPassword and, when
 * system reset is allowed over an Ethernet connection, executes the root's SystemResetCommand.
 * Saving writes the confirmed configuration to a file the user picks, then follows the same reset
 * rule.
 */
using System.Windows.Forms;
using System.Windows.Input;
using CALVAVO.Model;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Communication;
using CALVAVO.ViewModel.Text;
using CALVAVO.ViewModel.WiringDiagram;
using CALVAVO.Language;

namespace CALVAVO.ViewModel.Dialogs
{
    public class ResetControllerInfoVM : DialogBase
    {
        public override ICommand CancelCloseCommand
        {
            get
            {
                // A new command is built on each read.
                return new StandardCommand(() =>
                {
                    Close();
                    RootVM.DeviceVM.NeedSetPassword = false;
                    if (RootVM.AllowSystemReset && this.RootVM.DeviceVM.IsEthernetConnection())
                    {
                        RootVM.SystemResetCommand.Execute(null);
                    }                    
                });
            }
        }
        public TextVM MessageAreaText
        {
            get
            {
                return TextVM.FromTextKey(TextKey.Common_ResetControllerInfo);
            }
        }

        private StandardCommand _saveCommand;

        #region SaveCommand
        public StandardCommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new StandardCommand(OnSave);
                }
                return _saveCommand;
            }
        }

        private void OnSave()
        {
            // With no confirmed model, the dialog just closes, and the system reset below is not
            // reached.
            if (RootVM.ModelConfirmed == null)
            {
                Close();
                return;
            }
            string modelName = this.RootVM.GetFileName(); 
            var outFile = this.RootVM.DialogProvider.GetSaveFileConfirmed(this.RootVM.RecentFileProvider.LastDirectory, modelName);
            if (outFile != null)
            {
                // Any existing file is deleted before the confirmed configuration is written.
                if (outFile.Exists)
                {
                    outFile.Delete();
                }
                if (this.RootVM.DeviceVM.Device != null && this.RootVM.DeviceVM.Device.CveLveSupported)
                {
                    // Called before WriteConfirmedConfig, and only for a connected device
                    // reporting CveLveSupported, so whatever it updates on the confirmed model is
                    // in place when the file is written.
                    this.RootVM.UpdateBinaryProjectNetworkAndPasswordPayload(this.RootVM.ModelConfirmed);
                }
                Close();
                this.RootVM.WriteConfirmedConfig(this.RootVM.ModelConfirmed, outFile);
                this.RootVM.DeviceVM.NeedSetPassword = false;               
            }
            // Reached whether or not a file was returned, so the reset still runs when allowed
            // even if nothing was written.
            if (RootVM.AllowSystemReset && this.RootVM.DeviceVM.IsEthernetConnection())
            {
                Close();
                RootVM.SystemResetCommand.Execute(null);
            }
        }
        #endregion
    }
}
