/*
 * Collects the controller's fault log in two phases, each next command sent from the completion
 * callback. The GFL command sent by StartService reports TotalLogRecords; a count of zero finishes
 * the service with an empty list. A positive count starts DFL commands at index 0, and every
 * successful reply appends that entry's record and requests the next index until the last one.
 * Failed sends, error results and timeouts end the run as a communication failure and fire
 * ServiceFinished.
 */
using CALVAVO.GaldeNo;
using System.Collections.Generic;

namespace CALVAVO.Model.Services
{
    public class ReadFaultLogService : ControllerService
    {
        public enum StateType
        {
            READING_FAULT_LOG_INFORMATION,
            READING_FAULT_LOG_ENTRIES
        };
        private StateType _State;

        private CommandGFL _GFLCommand = new CommandGFL();
        private CommandDFL _DFLCommand = new CommandDFL();

        /// <summary>
        /// Emptied whenever the info phase starts, so records from an earlier run never mix with
        /// new ones; entries are kept in index order.
        /// </summary>
        private List<FaultLogRecord> _LogRecords = new List<FaultLogRecord>();

        public ReadFaultLogService() : base(ServiceType.FAULT_LOG_READ)
        {
        }

        /// <summary>
        /// The returned code covers only the base start and the GFL send; the entries are gathered
        /// afterwards through OnCommandCompleted.
        /// </summary>
        public override ResultCode StartService(Client clientInstance)
        {
            ResultCode resultCode = base.StartService(clientInstance);
            if (resultCode != ResultCode.BIGB_RC_OK)
            {
                return resultCode;
            }
            resultCode = StartReadingFaultLogInformation();

            return resultCode;
        }

        private ResultCode StartReadingFaultLogInformation()
        {
            _State = StateType.READING_FAULT_LOG_INFORMATION;
            _LogRecords.Clear();

            ResultCode resultCode = SendServiceCommand(_GFLCommand);
            if (resultCode != ResultCode.BIGB_RC_OK)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
                return resultCode;
            }
            return ResultCode.BIGB_RC_OK;
        }

        /// <summary>
        /// The index goes back to 0 on each run because the DFL object lives as long as the
        /// service.
        /// </summary>
        private void StartReadingFaultLogEntries()
        {
            _State = StateType.READING_FAULT_LOG_ENTRIES;
            _DFLCommand.LogIndex = 0;

            ResultCode resultCode = SendServiceCommand(_DFLCommand);
            if (resultCode != ResultCode.BIGB_RC_OK)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
            }
        }
        /// <summary>
        /// Incrementing before the send keeps LogIndex equal to the entry whose reply arrives next.
        /// </summary>
        private void ContinueReadingFaultLogEntries()
        {
            _DFLCommand.LogIndex++;

            ResultCode resultCode = SendServiceCommand(_DFLCommand);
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
        /// The result code is checked before the state, so an entry is stored only from a
        /// successful reply.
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
                case StateType.READING_FAULT_LOG_INFORMATION:
                    // With no records, the service stops as finished without sending any DFL
                    // command.
                    if (_GFLCommand.TotalLogRecords > 0)
                    {
                        StartReadingFaultLogEntries();
                    }
                    else
                    {   // No Log To Read
						StopService(ServiceCompletionType.FINISHED,ResultCode.BIGB_RC_OK,null);
						FireEvent_ServiceFinished();
                    }
                    break;
                case StateType.READING_FAULT_LOG_ENTRIES:
                    _LogRecords.Add(_DFLCommand.LogRecord);
                    // With TotalLogRecords 2, entries 0 and 1 are read; after entry 1, 1 + 1 >= 2
                    // ends the run with two records.
                    if (_DFLCommand.LogIndex+1 >= _GFLCommand.TotalLogRecords)
                    {
                        StopService(ServiceCompletionType.FINISHED, ResultCode.BIGB_RC_OK, null);
                        FireEvent_ServiceFinished();
                    }
                    else
                    {
                        ContinueReadingFaultLogEntries();
                    }
                    break;
                default:
                    StopService(ServiceCompletionType.FAILED_SERVICE_INTERNAL_STATE, ResultCode.BIGB_RC_GENERAL_ERROR, null);
                    FireEvent_ServiceFinished();
                    break;
            }
        }

        /// <summary>
        /// Exposes the live list, which is emptied again on the next start.
        /// </summary>
        public List<FaultLogRecord> LogRecords { get { return _LogRecords; } }

    }
}
