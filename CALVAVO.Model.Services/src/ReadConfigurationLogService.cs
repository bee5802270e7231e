/*
 * Reads the controller's configuration log as a list of records in two phases, each next command
 * sent from the completion callback. StartService sends the GCL command, whose reply gives
 * TotalLogRecords. If that count is zero, the service finishes at once with an empty list.
 * Otherwise DCL commands are sent one per reply for indices 0 through TotalLogRecords - 1, and
 * each reply's record is appended to _LogRecords. Send failures, error results and timeouts stop
 * the service as failed and fire ServiceFinished.
 */
using CALVAVO.GaldeNo;
using System.Collections.Generic;

namespace CALVAVO.Model.Services
{
    public class ReadConfigurationLogService : ControllerService
    {
        public enum StateType
        {
            READING_CONFIGURATION_LOG_INFORMATION,
            READING_CONFIGURATION_LOG_ENTRIES
        };
        private StateType _State;

        private CommandGCL _GCLCommand = new CommandGCL();
        private CommandDCL _DCLCommand = new CommandDCL();

        /// <summary>
        /// Cleared at the start of every read, so it holds only the latest run's records, in index
        /// order.
        /// </summary>
        private List<ConfigurationLogRecord> _LogRecords = new List<ConfigurationLogRecord>();

        public ReadConfigurationLogService() : base(ServiceType.FAULT_LOG_READ)
        {
        }

        /// <summary>
        /// Returns either the base start failure or the result of sending GCL; the entries arrive
        /// later through OnCommandCompleted.
        /// </summary>
        public override ResultCode StartService(Client clientInstance)
        {
            ResultCode resultCode = base.StartService(clientInstance);
            if (resultCode != ResultCode.BIGB_RC_OK)
            {
                return resultCode;
            }
            resultCode = StartReadingConfigurationLogInformation();

            return resultCode;
        }

        private ResultCode StartReadingConfigurationLogInformation()
        {
            _State = StateType.READING_CONFIGURATION_LOG_INFORMATION;
            _LogRecords.Clear();

            ResultCode resultCode = SendServiceCommand(_GCLCommand);
            if (resultCode != ResultCode.BIGB_RC_OK)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
                return resultCode;
            }
            return ResultCode.BIGB_RC_OK;
        }

        /// <summary>
        /// Resets the index to 0 because the same DCL object is reused across runs.
        /// </summary>
        private void StartReadingConfigurationLogEntries()
        {
            _State = StateType.READING_CONFIGURATION_LOG_ENTRIES;
            _DCLCommand.LogIndex = 0;

            ResultCode resultCode = SendServiceCommand(_DCLCommand);
            if (resultCode != ResultCode.BIGB_RC_OK)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
            }
        }
        /// <summary>
        /// The index is raised before sending, so after each reply LogIndex names the record just
        /// received.
        /// </summary>
        private void ContinueReadingConfigurationLogEntries()
        {
            _DCLCommand.LogIndex++;

            ResultCode resultCode = SendServiceCommand(_DCLCommand);
            if (resultCode != ResultCode.BIGB_RC_OK)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
            }
        }

        protected override void OnCommandTimedOut()
        {
            StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, ResultCode.BIGB_RC_NO_RESPONSE, PendingCommand);
            FireEvent_ServiceFinished();
        }

        /// <summary>
        /// An error result stops the service before the reply is stored, so a failed entry is never
        /// appended.
        /// </summary>
        protected override void OnCommandCompleted(ResultCode resultCode)
        {
            if (resultCode != ResultCode.BIGB_RC_OK)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
                return;
            }
            switch(_State)
            {
                case StateType.READING_CONFIGURATION_LOG_INFORMATION:
                    // A zero count skips the entry phase entirely, and LogRecords stays empty.
                    if (_GCLCommand.TotalLogRecords > 0)
                    {
                        StartReadingConfigurationLogEntries();
                    }
                    else
                    {   // No Log To Read
						StopService(ServiceCompletionType.FINISHED,ResultCode.BIGB_RC_OK,null);
						FireEvent_ServiceFinished();
                    }
                    break;
                case StateType.READING_CONFIGURATION_LOG_ENTRIES:
                    _LogRecords.Add(_DCLCommand.LogRecord);
                    // With TotalLogRecords 3, indices 0, 1 and 2 are read; after index 2, 2 + 1 >=
                    // 3 finishes the service with three records.
                    if (_DCLCommand.LogIndex+1 >= _GCLCommand.TotalLogRecords)
                    {
                        StopService(ServiceCompletionType.FINISHED, ResultCode.BIGB_RC_OK, null);
                        FireEvent_ServiceFinished();
                    }
                    else
                    {
                        ContinueReadingConfigurationLogEntries();
                    }
                    break;
                default:
                    StopService(ServiceCompletionType.FAILED_SERVICE_INTERNAL_STATE, ResultCode.BIGB_RC_GENERAL_ERROR, null);
                    FireEvent_ServiceFinished();
                    break;
            }
        }

        /// <summary>
        /// Returns the live list, which is cleared when the service is started again.
        /// </summary>
        public List<ConfigurationLogRecord> LogRecords { get { return _LogRecords; } }

    }
}
