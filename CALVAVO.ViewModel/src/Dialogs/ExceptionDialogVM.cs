/*
 * Presents an exception as a dialog. It shows a caller-supplied message, an optional submessage
 * taken from the exception for two exception types, and a diagnostic dump of the whole
 * inner-exception chain. Closing runs one path: for fatal errors it first sends a ShutDownMessage
 * through the messenger, then closes, and the cancel/close command is the same path. SendAndClose
 * reports the exception with a Raygun client, attaching the active project XML, and then runs that
 * close path, so a fatal error still shuts down after reporting.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Input;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Messages = CALVAVO.ViewModel.Messages;

using CALVAVO.Language;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Text;

using CALVAVO.Model;
using CALVAVO.Model.Element;

using static CALVAVO.Model.Services.BinaryProject;

using Mindscape.Raygun4Net;


namespace CALVAVO.ViewModel.Dialogs
{
    public class ExceptionDialogVM : DialogBase
    {
        public readonly Exception _exception;
        public TextVM _message;
        private readonly bool _isFatal;

        /// <summary>
        /// Passes canShutDown on as the fatal flag of the three-argument constructor; a true value
        /// makes closing send the shutdown message.
        /// </summary>
        public ExceptionDialogVM(Exception exception, TextVM message, bool canClose, bool canShutDown, bool canShowDiagnostic)
            : this(exception, message, canShutDown)
        {

        }

        public ExceptionDialogVM(Exception exception, TextVM message, bool isFatal)
        {
            _exception = exception;
            _message = message;
            _isFatal = isFatal;
        }

        public TextVM Message
        {
            get { return _message; }
        }

        // Presumed submessage here is anything that would provide extra context for how to solve the issue. 
        public TextVM Submessage
        {
            get
            {
                // Only these two exception types produce a submessage, which wraps the exception's
                // own Message as plain text; every other type, and a null exception, yields null.
                if (_exception is BinaryRuleCheckException)
                {
                    return (new StringTextVM(_exception.Message));
                }
                else if (_exception is ParseProjectException)
                {
                    return (new StringTextVM(_exception.Message));
                }
                else
                {
                    return null;
                }
            }
        }

        public string DiagnosticInformation
        {
            get
            {
                // Recurse into the inner exceptions
                return ExceptionToString(_exception);
            }
        }

        private bool _diagnosticInformationVisible;
        public bool DiagnosticInformationVisible
        {
            get { return _diagnosticInformationVisible; }
            set
            {
                Set(() => DiagnosticInformationVisible, ref _diagnosticInformationVisible, value);
            }
        }

        public override ICommand CancelCloseCommand
        {
            get { return CloseCommand; }
        }

        public StandardCommand CloseCommand
        {
            get
            {
                // A new command is built on every read, so callers get no shared instance.
                // _isFatal is checked when the command runs, and the shutdown message goes out
                // before Close.
                return new StandardCommand(() =>
                    {
                        if (_isFatal)
                        {
                            MessengerInstance.Send(new Messages.ShutDownMessage());
                        }
                        Close();
                    });
            }
        }

        public StandardCommand SendAndCloseCommand
        {
            get
            {
                return new StandardCommand(SendAndClose);
            }
        }

        public void SendAndClose()
        {
            // If serialising the undo/redo active XML throws, the exception is caught and ignored,
            // and the report carries an empty ActiveModel value.
            string ActiveXmlString = "";
            try
            {
                ActiveXmlString = RootVM.UndoRedo.ActiveXml.CopyToString();

            }
            catch (Exception)
            {
            }
            Dictionary<string, string> z = new Dictionary<string, string>();
            z.Add("ActiveModel", ActiveXmlString);
            var client = new RaygunClient("YOUR_RAYGUN_API_KEY");
            client.Send(this._exception, null, z);
            // Goes through CloseCommand rather than Close, so a fatal error still sends the
            // shutdown message after the report.
            this.CloseCommand.Execute(null);

        }


        public static string ExceptionToString(Exception ex)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("Northwind Diagnostic Exception Information:");
            sb.AppendLine("");
            // Numbers each exception in the chain from 1, outermost first. An exception with one
            // inner exception produces blocks Exception:1 and Exception:2, and a null argument
            // yields just the heading lines.
            int i = 1;
            while (ex != null)
            {
                sb.AppendLine(string.Format("Exception:{0}", i.ToString()));
                sb.AppendLine(string.Format("Type:{0}", ex.GetType().ToString()));
                sb.AppendLine(string.Format("Message:{0}", ex.Message));
                sb.AppendLine(string.Format("Source:{0}", ex.Source));
                sb.AppendLine("Stack:");
                sb.AppendLine(ex.StackTrace);
                sb.AppendLine("");
                sb.AppendLine("");
                ex = ex.InnerException;
                i++;
            }
            return sb.ToString();
        }

    }
}
