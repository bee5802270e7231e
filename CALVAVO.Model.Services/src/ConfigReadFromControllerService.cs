/*
 * Reads a controller's configuration and notes into two fixed 16000-byte buffers by sending one
 * command at a time, each next one from the completion callback. StartService sends the RDC info
 * command. Each successful OnCommandCompleted checks the reply against the buffer limit and sends
 * the next command, in the order RDC, RNC, paged RDA, paged RNT. _State records which reply is
 * awaited, and the reused command objects carry page numbers and replies between steps. Any send
 * failure, error result, timeout or oversize reply stops the service as failed and fires
 * ServiceFinished; only the last notes page stops it as finished.
 */
using CALVAVO.GaldeNo;
using System;
using CALVAVO.Device;
using System.Threading;
using CALVAVO.Networking;

namespace CALVAVO.Model.Services
{
    public class ConfigReadFromControllerService : ControllerServiceWithProgress
    {
        /// <summary>
        /// Names the reply OnCommandCompleted is waiting for. The declaration order is not the run
        /// order, which is configuration info, notes info, configuration pages, notes pages.
        /// </summary>
        public enum StateType
        {
            READING_CONFIGURATION_INFORMATION,
            READING_CONFIGURATION_PAGES,
            READING_NOTES_INFORMATION,
            READING_NOTES_PAGES
        };
        private StateType _State;

        private CommandRDC _RDCCommand = new CommandRDC();
        private CommandRDA _RDACommand = new CommandRDA();
        private CommandRNC _RNCCommand = new CommandRNC();
        private CommandRNT _RNTCommand = new CommandRNT();

        /// <summary>
        /// Upper bound in bytes for the configuration data and, separately, for the notes data;
        /// both info replies and every page are checked against it before anything is copied.
        /// </summary>
        public static readonly uint MAXIMUM_CONFIGURATION_SIZE = 16000;

        /// <summary>
        /// Filled page by page. Only the first _ConfigurationBufferSize bytes are valid, and that
        /// count cannot pass MAXIMUM_CONFIGURATION_SIZE because each page is checked before it is
        /// copied.
        /// </summary>
        private byte[] _ConfigurationBuffer = new byte[MAXIMUM_CONFIGURATION_SIZE];
        private uint _ConfigurationBufferSize;

        /// <summary>
        /// Same rule for notes: only the first _NotesBufferSize bytes hold data.
        /// </summary>
        private byte[] _NotesBuffer = new byte[MAXIMUM_CONFIGURATION_SIZE];
        private uint _NotesBufferSize;

        public ConfigReadFromControllerService() : base(ServiceType.CONFIGURATION_FROM_CONTROLLER)
        {
        }

        /// <summary>
        /// Clears both counts before connecting so a rerun starts from empty buffers. A failure
        /// from the base start is returned with nothing sent; otherwise the result of the first
        /// send is returned, and the rest of the read runs through OnCommandCompleted.
        /// </summary>
        public override ResultCode StartService(Client clientInstance)
        {
            _ConfigurationBufferSize = 0;
            _NotesBufferSize = 0;

            FireEvent_ServiceTaskinfo(ServiceType.CONFIGURATION_FROM_CONTROLLER, ServiceSubTaskType.CONNECTING_TO_CONTROLLER);

            ResultCode resultCode = base.StartService(clientInstance);
            if (resultCode != ResultCode.BIGB_RC_OK)
            {
                return resultCode;
            }
            resultCode = StartReadingConfigurationInfo();

            return resultCode;
        }

        /// <summary>
        /// This is the only step that returns its result, because it runs inside StartService; the
        /// later steps run from the completion callback and report failure by stopping the service.
        /// </summary>
        private ResultCode StartReadingConfigurationInfo()
        {
            _State = StateType.READING_CONFIGURATION_INFORMATION;
            _ConfigurationBufferSize = 0;

            FireEvent_ServiceTaskinfo(ServiceType.CONFIGURATION_FROM_CONTROLLER, ServiceSubTaskType.CONFIGURATION_INFO_FROM_CONTROLLER);

            ResultCode resultCode = SendServiceCommand(_RDCCommand);
            if (resultCode != ResultCode.BIGB_RC_OK)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
                return resultCode;
            }
            return ResultCode.BIGB_RC_OK;
        }

        /// <summary>
        /// Starts the configuration data at page 0. It runs only after the notes info reply, so
        /// both sizes used for the progress total are already known.
        /// </summary>
        private void StartReadingConfigurationPages()
        {
            _State = StateType.READING_CONFIGURATION_PAGES;
            _ConfigurationBufferSize = 0;

            _RDACommand.TargetPageNumber = 0;

            FireEvent_ServiceTaskinfo(ServiceType.CONFIGURATION_FROM_CONTROLLER,
                                        ServiceSubTaskType.CONFIGURATION_DATA_FROM_CONTROLLER);

            ResultCode resultCode = SendServiceCommand(_RDACommand);
            if (resultCode != ResultCode.BIGB_RC_OK)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
            }
        }

        /// <summary>
        /// Advances the page number before sending, so the callback's end test sees the number of
        /// the page just received.
        /// </summary>
        private void ContinueReadingConfigurationPages()
        {
            _RDACommand.TargetPageNumber++;

            ResultCode resultCode = SendServiceCommand(_RDACommand);
            if (resultCode != ResultCode.BIGB_RC_OK)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
            }
        }

        /// <summary>
        /// The RNC reply supplies NotesSize and NotesPageCount, which bound and drive the notes
        /// page loop.
        /// </summary>
        private void StartReadingNotesInfo()
        {
            _State = StateType.READING_NOTES_INFORMATION;
            _NotesBufferSize = 0;

            FireEvent_ServiceTaskinfo(ServiceType.CONFIGURATION_FROM_CONTROLLER, ServiceSubTaskType.NOTES_INFO_FROM_CONTROLLER);

            ResultCode resultCode = SendServiceCommand(_RNCCommand);
            if (resultCode != ResultCode.BIGB_RC_OK)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
            }
        }
        /*++ [Notes] ++*/
        private void StartReadingNotesPages()
        {
            // Starts the notes data at page 0 once the configuration page loop has ended.
            _State = StateType.READING_NOTES_PAGES;
            _NotesBufferSize = 0;

            _RNTCommand.TargetPageNumber = 0;

            FireEvent_ServiceTaskinfo(ServiceType.CONFIGURATION_FROM_CONTROLLER,
                                        ServiceSubTaskType.NOTES_DATA_FROM_CONTROLLER);

            ResultCode resultCode = SendServiceCommand(_RNTCommand);
            if (resultCode != ResultCode.BIGB_RC_OK)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
            }
        }

        /// <summary>
        /// Works like the configuration loop: advance the RNT page number, then send.
        /// </summary>
        private void ContinueReadingNotesPages()
        {
            _RNTCommand.TargetPageNumber++;

            ResultCode resultCode = SendServiceCommand(_RNTCommand);
            if (resultCode != ResultCode.BIGB_RC_OK)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
            }
        }
        /*-- [Notes] --*/

        protected override void OnCommandTimedOut()
        {
            // A missing reply ends the whole read with BIGB_RC_NO_RESPONSE; no retry is made.
            StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, ResultCode.BIGB_RC_NO_RESPONSE, PendingCommand);
            FireEvent_ServiceFinished();
        }

        /// <summary>
        /// Runs once per reply. An error result stops the service before _State is examined, so a
        /// failed page is never copied.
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
                case StateType.READING_CONFIGURATION_INFORMATION:
                    // Rejects an announced size above the buffer limit before any page is
                    // requested; the accepted size later becomes part of the progress total.
                    if (_RDCCommand.ConfigurationSize > MAXIMUM_CONFIGURATION_SIZE)
                    {
                        StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, ResultCode.BIGB_RC_CONFIG_SIZE_TOO_LARGE, PendingCommand);
                        FireEvent_ServiceFinished();
                        return;
                    }
                    // Configuration Info Ok now move on to the notes.
                    StartReadingNotesInfo();
                    break;
                case StateType.READING_NOTES_INFORMATION:
                    if (_RNCCommand.NotesSize > MAXIMUM_CONFIGURATION_SIZE)
                    {
                        StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, ResultCode.BIGB_RC_CONFIG_SIZE_TOO_LARGE, PendingCommand);
                        FireEvent_ServiceFinished();
                        return;
                    }
                    // Notes Info Ok now move on to the configuration.
                    StartReadingConfigurationPages();
                    break;
                case StateType.READING_CONFIGURATION_PAGES:
                    // Written as a subtraction so the sum cannot wrap. For example, with 15950
                    // bytes held, 16000 - 15950 = 50, so a 64-byte page fails with
                    // BIGB_RC_CONFIG_SIZE_TOO_LARGE.
                    if (_RDACommand.PageDataSize > MAXIMUM_CONFIGURATION_SIZE - _ConfigurationBufferSize)
                    {
                        StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, ResultCode.BIGB_RC_CONFIG_SIZE_TOO_LARGE, PendingCommand);
                        FireEvent_ServiceFinished();
                        return;
                    }
                    for (int i = 0; i < _RDACommand.PageDataSize; i++)
                    {
                        _ConfigurationBuffer[_ConfigurationBufferSize + i] = _RDACommand.PageData[i];
                    }
                    _ConfigurationBufferSize += _RDACommand.PageDataSize;
                    // Progress counts both buffers against both announced sizes, so the notes
                    // pages keep the total moving after the configuration part. Each size is at
                    // most 16000, so the sum fits an int.
                    FireEvent_ServiceProgress(System.Convert.ToInt32(_ConfigurationBufferSize + _NotesBufferSize),
                                              System.Convert.ToInt32(_RDCCommand.ConfigurationSize+_RNCCommand.NotesSize));

                    // Sleep here as many customers cannot use GUI to read configuration.
                    Thread.Sleep(5);

                    // Check if we are done.
                    if (_RDACommand.TargetPageNumber + 1 >= _RDCCommand.ConfigurationPageCount)
                    {
                        // Page numbers start at 0. With ConfigurationPageCount 3, pages 0, 1 and 2
                        // are read, and after page 2 the test 2 + 1 >= 3 switches to the notes
                        // pages.
                        StartReadingNotesPages();
                    }
                    else
                    {
                        ContinueReadingConfigurationPages();
                    }
                    break;
                /*++ [Notes] ++*/
                case StateType.READING_NOTES_PAGES:
                    // Same bound as for the configuration pages, measured against the notes count
                    // alone.
                    if (_RNTCommand.PageDataSize > MAXIMUM_CONFIGURATION_SIZE - _NotesBufferSize)
                    {
                        StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, ResultCode.BIGB_RC_CONFIG_SIZE_TOO_LARGE, PendingCommand);
                        FireEvent_ServiceFinished();
                        return;
                    }
                    for (int i = 0; i < _RNTCommand.PageDataSize; i++)
                    {
                        _NotesBuffer[_NotesBufferSize + i] = _RNTCommand.PageData[i];
                    }
                    _NotesBufferSize += _RNTCommand.PageDataSize;
                    FireEvent_ServiceProgress(System.Convert.ToInt32(_ConfigurationBufferSize + _NotesBufferSize),
                                              System.Convert.ToInt32(_RDCCommand.ConfigurationSize+_RNCCommand.NotesSize));

                    // Sleep here as many customers cannot use GUI to read configuration.
                    Thread.Sleep(5);

                    // Check if we are done.
                    if (_RNTCommand.TargetPageNumber + 1 >= _RNCCommand.NotesPageCount)
                    {
                        // No pending command is passed here, since none is outstanding after the
                        // last reply.
                        StopService(ServiceCompletionType.FINISHED,ResultCode.BIGB_RC_OK,null);
                        FireEvent_ServiceTaskinfo(ServiceType.CONFIGURATION_FROM_CONTROLLER, ServiceSubTaskType.FINISHED);
                        FireEvent_ServiceFinished();
                    }
                    else
                    {
                        ContinueReadingNotesPages();
                    }
                    break;
                /*-- [Notes] --*/
                default:
                    // Reached only if _State holds a value outside the four states; this is
                    // reported as an internal state failure.
                    StopService(ServiceCompletionType.FAILED_SERVICE_INTERNAL_STATE, ResultCode.BIGB_RC_GENERAL_ERROR, null);
                    FireEvent_ServiceFinished();
                    break;
            }
        }

        /// <summary>
        /// The CRC and the confirmed flag come from the RDC info reply, the first step of the
        /// latest run.
        /// </summary>
        public uint ConfigurationCRC { get { return _RDCCommand.CRC; } }
        public bool ConfigurationConfirmed { get { return _RDCCommand.ConfigurationConfirmed; } }
        /// <summary>
        /// Returns the whole 16000-byte array; callers must use only the first
        /// ConfigurationBufferSize bytes.
        /// </summary>
        public byte[] ConfigurationBuffer { get { return _ConfigurationBuffer; } }
        public uint ConfigurationBufferSize { get { return _ConfigurationBufferSize; } }
        /*++ [Notes] ++*/
        public uint NotesCRC { get { return _RNCCommand.NotesCRC; } }
        public byte[] NotesBuffer { get { return _NotesBuffer; } }
        public uint NotesBufferSize { get { return _NotesBufferSize; } }
        /*-- [Notes] --*/
    }
}
