/*
 * Wraps one ServiceCompletionInfo for a communication failure dialog and exposes its exception,
 * command, service and result details as read-only properties. Each constructor only takes the
 * completion info from its argument. Every property reads that info again on each access, and
 * returns "" or 0 when the exception or command is missing. OkCommand also serves as the cancel
 * command, and Show asks the messenger to display this dialog.
 */
using System;
using System.Text;
using System.Windows.Input;
using CALVAVO.GaldeNo;
using CALVAVO.Common;
using CALVAVO.Language;
using CALVAVO.Model.Services;
using static CALVAVO.Model.Services.BinaryProject;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Communication;

namespace CALVAVO.ViewModel.Dialogs
{
    public class CommFailureVM : DialogBase
    {
        /// <summary>
        /// Set once by whichever constructor runs and never replaced afterwards.
        /// </summary>
        private readonly ServiceCompletionInfo _completionInfo;

        private bool _isAdvancedMode;

        private StandardCommand _okCommand;

        /// <summary>
        /// The argument is dereferenced here, so passing null throws NullReferenceException.
        /// </summary>
        public CommFailureVM(ServiceResult serviceResult)
        {
            _completionInfo = serviceResult.CompletionInfo;
        }

        public CommFailureVM(CommProgressCompletedEventArgs completionArgs)
        {
            _completionInfo = completionArgs.CompletionInfo;
        }

        public CommFailureVM(ServiceCompletionInfo completionInfo)
        {
            _completionInfo = completionInfo;
        }

        public bool IsException => _completionInfo.Exception != null;

        public string ExceptionMessage
        {
            get
            {
                if (_completionInfo.Exception == null) return "";
                return _completionInfo.Exception.Message;
            }
        }

        public string ExceptionType
        {
            get
            {
                if (_completionInfo.Exception == null) return "";
                return _completionInfo.Exception.GetType().Name;
            }
        }

        /// <summary>
        /// The is-check is also true for subclasses of Mod64BinaryParseException, and false when no
        /// exception was recorded.
        /// </summary>
        public bool IndicateCallSupport => _completionInfo.Exception is Mod64BinaryParseException;

        public byte CommandID
        {
            get
            {
                // Returns 0 when no command exists, so a real command whose ID is 0 looks the same
                // as a missing one.
                if (_completionInfo.Command != null) return _completionInfo.Command.CommandID;
                return 0;
            }
        }

        public string CommandType
        {
            get
            {
                if (_completionInfo.Command != null) return _completionInfo.Command.GetType().FullName;
                return "";
            }
        }

        public ServiceType ServiceType => _completionInfo.ServiceType;

        public ResultCode ResultCode => _completionInfo.ResultCode;

        public SuccessCodeType SuccessCodeType => _completionInfo.SuccessCode.Type;

        public ushort SuccessCodeID => _completionInfo.SuccessCode.NumericID;

        public string ErrorDetails
        {
            get
            {
                var text = new StringBuilder();
                // With no command the result is an empty string; otherwise it holds three lines:
                // TX, RX and the command's own error text.
                if (_completionInfo.Command != null)
                {
                    text.AppendLine("TX : " + _completionInfo.Command.TXBuffer.ToDisplayString(_completionInfo.Command.RXDataSize));
                    text.AppendLine("RX : " + _completionInfo.Command.RXBuffer.ToDisplayString(_completionInfo.Command.RXDataSize));
                    text.AppendLine(_completionInfo.Command.ErrorDetails());
                }

                return text.ToString();
            }
        }

        public bool IsAdvancedMode
        {
            get => _isAdvancedMode;
            set
            {
                // Uses the base class Set helper rather than a plain assignment.
                Set(() => IsAdvancedMode, ref _isAdvancedMode, value);
            }
        }

        public StandardCommand OkCommand
        {
            get
            {
                // Created lazily on first access and then reused, so every binding gets the same
                // instance.
                if (_okCommand == null) _okCommand = new StandardCommand(Close);
                return _okCommand;
            }
        }

        /// <summary>
        /// Cancelling runs the same command as OK, so both paths close the dialog the same way.
        /// </summary>
        public override ICommand CancelCloseCommand => OkCommand;

        public void Show()
        {
            MessengerInstance.Send(new Messages.ShowDialogMessage(this));
        }
    }
}
