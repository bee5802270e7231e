/*
 * Reads a device's configuration log and shows it newest-first as numbered records. Nothing is
 * loaded until Reload is called. A failed read shows a communication failure dialog and leaves the
 * current records unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALVAVO.ViewModel;
using CALVAVO.ViewModel.Text;
using CALVAVO.GaldeNo;
using CALVAVO.ViewModel.Communication;
using CALVAVO.ViewModel.Command;

namespace CALVAVO.ViewModel.Dialogs
{
    public class ConfigLogVM : DialogBase
    {
        public class Record
        {
           public TextVM LineNumber { get; set; }
           public ConfigurationLogRecord Data { get; set; }
        }

        private readonly XS26Device _device;

        private List<Record> _records;
        public List<Record> Records
        {
            get { return _records; }
            set { Set(() => Records, ref _records, value); }
        }


        /// <summary>
        /// The constructor only stores the device; Records stays null until Reload succeeds.
        /// </summary>
        public ConfigLogVM(XS26Device device)
        {
            _device = device;
        }

        StandardCommand _closeCommand;
        public StandardCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new StandardCommand(Close);
                    _closeCommand.Label = TextVM.FromTextKey(Language.TextKey.CMD_CLOSE);
                }
                return _closeCommand;
            }
        }

        public override System.Windows.Input.ICommand CancelCloseCommand
        {
            get { return CloseCommand; }
        }

        /// <summary>
        /// Reverses the record order returned by the device and numbers the records from 1.
        /// </summary>
        public void Reload()
        {
            ServiceResult<IEnumerable<ConfigurationLogRecord>> result = _device.ConfigLogRead();
            if (result.Success)
            {
                var data = new List<ConfigurationLogRecord>(result.ReturnValue);
                // The backing field is assigned directly, and the single RaisePropertyChanged
                // below notifies once the labels are fixed.
                this._records = data
                    .Reverse<ConfigurationLogRecord>()
                    .Select<ConfigurationLogRecord, Record>(
                    (d, i) =>
                    {
                        return new Record
                        {
                            Data = d,
                            LineNumber = new StringTextVM((i+1).ToString()),
                        };
                    })
                    .ToList();

                // The first and last numbers are replaced by new and old labels. With three
                // records the lines read new, 2, old. With a single record the old label
                // overwrites the new one.
                if (_records.Count > 0)
                {
                    _records[0].LineNumber = new KeyTextVM(Language.TextKey.STATIC_NEW);
                    _records.Last().LineNumber = new KeyTextVM(Language.TextKey.STATIC_OLD);
                }

                this.RaisePropertyChanged(() => Records);
            }
            else
            {
                this.ShowDialog(new CommFailureVM(result));
            }
        }
    }

}
