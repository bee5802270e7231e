/*
 * Shows a connected device's fault log. The constructor loads nothing, so the list stays empty
 * until Reload reads the log from the device. Clearing asks the device to clear its log, then
 * reloads on success so the list matches the device. Any failed device call opens a
 * communication-failure dialog instead. Info opens the fault-code help topic for the current
 * product family.
 */
using System.Collections.Generic;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Communication;
using CALVAVO.GaldeNo;
using Microsoft.Win32;
using CALVAVO.Language;
using CALVAVO.ViewModel.Text;
using System.Windows.Input;

namespace CALVAVO.ViewModel.Dialogs
{
    public class FaultLogVM : DialogBase
    {
        List<FaultLogRecord> _records;
        private readonly XS26Device _device;
        private StandardCommand _clearFaultLogCommand;
        private StandardCommand _closeCommand;
        private StandardCommand _infoCommand;

        public FaultLogVM(XS26Device device)
        {
            _device = device;            
        }
        
        public List<FaultLogRecord> Records
        {
            get => _records;
            set => Set(() => Records, ref _records, value);
        }

        public StandardCommand CloseCommand => _closeCommand ?? (_closeCommand = new StandardCommand(Close) {
            Label = TextVM.FromTextKey(TextKey.Close)
        });

        public override ICommand CancelCloseCommand => CloseCommand;

        public StandardCommand ClearFaultLogCommand => _clearFaultLogCommand ?? (_clearFaultLogCommand = new StandardCommand(OnClearFaultLog) {
            Label = TextVM.FromTextKey(TextKey.ClearFaultLog)
        });

        public StandardCommand InfoCommand => _infoCommand ?? (_infoCommand = new StandardCommand(OnInfo) {
            Label = TextVM.FromTextKey(TextKey.InfoCaption)
        });

        private void OnClearFaultLog()
        {
            var result = _device.FaultLogClear();
            if (result.Success) {
                // Rereads rather than just emptying the list, so the view shows what the device
                // holds after the clear.
                Reload();
            }
            else {
                ShowDialog(new CommFailureVM(result));
            }
        }

        public void Reload()
        {
            var res = _device.FaultLogRead();
            if (res.Success)
            {
                // Copies the device result into a new list. The field is set directly and the
                // change notification is raised by hand.
                _records = new List<FaultLogRecord>(res.ReturnValue);
                RaisePropertyChanged(() => Records);
            }
            else {
                ShowDialog(new CommFailureVM(res));
            }
        }

        private void OnInfo()
        {
            // The root's IsSC10 flag picks which of the two fault-code tables is shown.
            if (this.RootVM.IsSC10) {
                this.RootVM.ShowHelp(HelpTopic.SC10_2_FAULT_CODE_TABLE);
            }
            else { 
                this.RootVM.ShowHelp(HelpTopic.XS_SC26_FAULT_CODE_TABLE);
            }
        }
    }
}
