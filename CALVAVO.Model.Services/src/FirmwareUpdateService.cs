/*
 * Installs a firmware image on the controller as a chain of commands driven by completion
 * callbacks. The chain enters update mode, sends the flash address range and CRC, writes each
 * sector page in order, polls the external flash CRC check, and then exits programming mode.
 * SetFirmwareBootFile must run before StartService, because it loads the page count and sizes the
 * progress scale. _State is set before each command is sent, and OnCommandCompleted dispatches on
 * it to choose the next step. A failed send, failed completion or timeout stops the service and
 * fires the finished event; progress messages go to the optional IProgress object.
 */
using System;
using System.Threading;
using CALVAVO.GaldeNo;
using CALVAVO.Common;

namespace CALVAVO.Model.Services
{
    public class FirmwareUpdateService : ControllerService
    {
        public enum StateType
        {
            STARTING_FIRMWARE_UPDATE = 0,
            PREPARE_DEVICE_FOR_FIRMWARE_UPDATE,
            BACKUP_EXISTING_FIRMWARE,
            SETTING_FIRMWARE_PAGE_RANGE,
            WRITING_FIRMWARE_PAGES,
            CONFIRMING_FIRMWARE_CRC,
            EXITING_PROGRAMMING_MODE,
            RESETING_DEVICE,
            SETTING_FIRMWARE_PAGE_RANGE_DONE,
            WRITING_FIRMWARE_PAGES_DONE,
            FIRMWARE_INSTALLED_DONE,
            CONFIRMING_FIRMWARE_CRC_TIMEOUT,
            CONFIRMING_FIRMWARE_CRC_FAILED,
        }

        /// <summary>
        /// Up to 51 CRC commands are sent while the controller keeps answering that it is still
        /// checking, because _CrcCallNum must exceed 50 before the limit test fails.
        /// </summary>
        private const int STATUS_UPDATE_FWCRC_MAX_CALL = 50; //maximum number of  call to check progress of external flash CRC
        /// <summary>
        /// Milliseconds slept on the callback thread between CRC polls, so a full run of polls
        /// spends about 51 seconds sleeping.
        /// </summary>
        private const int STATUS_UPDATE_FWCRC_TIMEOUT = 1000; //interval of wait time while checking CRC status

        private FirmwareBootFile _firmwareBootFile;

        private readonly CommandUpdateFW _UpdateFWCommand = new CommandUpdateFW();
        private readonly CommandBackupApp _BackupAppCommand = new CommandBackupApp();
        private readonly CommandWriteExtFlashBounds _WriteExtFlashBoundsCommand = new CommandWriteExtFlashBounds();
        private readonly CommandWriteExtFlash _WriteExtFlashCommand = new CommandWriteExtFlash();
        private readonly CommandCheckExtFlashCRC _CheckExtFlashCRCCommand = new CommandCheckExtFlashCRC();
        private readonly CommandExitProgramMode _ExitProgramModeCommand = new CommandExitProgramMode();
        private readonly CommandResetMicros _ResetMicrosCommand = new CommandResetMicros();
        /// <summary>
        /// Step whose command is outstanding; OnCommandCompleted reads it to decide what to send
        /// next.
        /// </summary>
        private StateType _State;

        // Total number of possible firmware pages
        private uint _TotalPages;
        // Current page number
        private uint _CurrentPage;

        // CRC call progress
        private int _CrcCallNum;
        int pageCount;
        private IProgress<ProgressReportArg> _Progress;

        // Progress/state
        private int _TotalProgressStep;
        /// <summary>
        /// Progress is _CurrentProgressStep divided by _TotalProgressStep; SetProgress advances
        /// this numerator as each state is entered.
        /// </summary>
        private int _CurrentProgressStep;

        /// <summary>
        /// If GetTotalNumSectors throws, the exception is discarded and _TotalPages and
        /// _CurrentPage keep their previous values. The return value is the boot file's own
        /// validation result, and the file stays set even when that result is false.
        /// </summary>
        public bool SetFirmwareBootFile(FirmwareBootFile fwBootFile)
        {
            _firmwareBootFile = fwBootFile;

            try
            {
                _TotalPages = _firmwareBootFile.GetTotalNumSectors();
                _CurrentPage = 0x01;
            }
            catch (Exception)
            {
            }

            ComputeProgressStepsFromBootFileInfo();

            return _firmwareBootFile.ValidateBootFile();
        }

        private void ComputeProgressStepsFromBootFileInfo()
        {
            // Numerator shares are prepare 1, page range 2, one per page, exit 2 and reset 1,
            // giving 6 + pages. With 10 pages the total is 16: after the range step 3/16 gives 18
            // percent, after all pages 13/16 gives 81, and after exit 15/16 gives 93.
            _TotalProgressStep = 6 + (int)_TotalPages; // Note: Sync with SetProgress
        }

        /// <summary>
        /// Runs after a successful install and zeroes _TotalPages and _TotalProgressStep, so
        /// SetFirmwareBootFile must be called again before the next StartService, otherwise the
        /// page count and every percentage are 0.
        /// </summary>
        private void ResetFirmwarePageState()
        {
            _TotalPages = 0;
            _CurrentPage = 0;
            _TotalProgressStep = 0;
            _CurrentProgressStep = 0;
            _CrcCallNum = 0;
        }

        public FirmwareUpdateService()
            : base(ServiceType.FIRMWARE_UPDATE) { ResetFirmwarePageState(); }

        public override ResultCode StartService(Client clientInstance)
        {
            // Without a boot file, the run ends before base.StartService and reports
            // INPUT_PARAMETER_NOT_SET through the completion info and the finished event.
            if (_firmwareBootFile == null)
            {
                SetCompletionInfo(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, ResultCode.INPUT_PARAMETER_NOT_SET);
                FireEvent_ServiceFinished();
                return ResultCode.INPUT_PARAMETER_NOT_SET;
            }

            // Reset Progres State
            _State = StateType.STARTING_FIRMWARE_UPDATE;
            // Clears the poll counter so a rerun gets the full CRC poll allowance; SetProgress in
            // the STARTING state also rewinds the progress numerator to 0.
            _CrcCallNum = 0;
            SetProgress();

            ResultCode resultCode = base.StartService(clientInstance);
            if (resultCode != ResultCode.SUCCESS)
            {
                return resultCode;
            }

            // OnCommandCompleted continues the rest of the chain from the completion of this
            // prepare command.
            resultCode = StartPreppingFirmwareUpdate();

            return resultCode;
        }

        private ResultCode StartPreppingFirmwareUpdate()
        {
            // The state is set before sending so the completion callback can tell which step
            // finished.
            _State = StateType.PREPARE_DEVICE_FOR_FIRMWARE_UPDATE;

            // Update the progress
            SetProgress();

            ResultCode resultCode = SendServiceCommand(_UpdateFWCommand);
            if (resultCode != ResultCode.SUCCESS)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
                return resultCode;
            }
            return ResultCode.SUCCESS;
        }

        private ResultCode StartSettingFirmwarePageRange()
        {
            _State = StateType.SETTING_FIRMWARE_PAGE_RANGE;

            // Update the progress
            SetProgress();

            ResultCode result;
            // If the boot file is missing when this step is reached, the run ends with
            // INPUT_PARAMETER_NOT_SET and no bounds command is sent.
            if (_firmwareBootFile == null)
            {
                result = ResultCode.INPUT_PARAMETER_NOT_SET;
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, result, PendingCommand);
                FireEvent_ServiceFinished();
                return result;
            }
            uint addressStart = _firmwareBootFile.AddressStart;
            uint addressEnd = _firmwareBootFile.AddressEnd;
            uint crc = _firmwareBootFile.FwSectorCRC;
            // The controller receives the start address, end address and expected sector CRC
            // before any page data is written.
            _WriteExtFlashBoundsCommand.SetCommandParameters(addressStart, addressEnd, crc);
            result = SendServiceCommand(_WriteExtFlashBoundsCommand);
            if (result != ResultCode.SUCCESS)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, result, PendingCommand);
                FireEvent_ServiceFinished();
                return result;
            }
            return ResultCode.SUCCESS;
        }

        private ResultCode StartWritingFirmwarePage()
        {
            
            pageCount = pageCount + 1;

            if (pageCount > _TotalPages)
            {
                pageCount = 0;
            }


            ResultCode result;

            uint dataIndex = 0;

            // _State still holds the previous step at this point. Coming from the range step means
            // this is the first page, 0. In the writing step the page advances by one but never
            // past _TotalPages - 1.
            if (_State == StateType.SETTING_FIRMWARE_PAGE_RANGE)
            {
                _CurrentPage = 0;

            }
            else if (_State == StateType.WRITING_FIRMWARE_PAGES)
            {
                if (_CurrentPage + 1 < _TotalPages)
                {
                    _CurrentPage++;

                }

            }
            // Errors selecting page data stop the service before any command is sent.
            try
            {
                // Compute the index into the binary data array to select data for this page
                dataIndex = _firmwareBootFile.GetSectorBinaryDataIndex(_CurrentPage);

                // Select data for this page, including padding
                _WriteExtFlashCommand.SetCommandParameters((ushort)_CurrentPage, _firmwareBootFile.FwBinaryData, (int)dataIndex);
            }
            catch (Exception)
            {
                StopService(ServiceCompletionType.FAILED_SERVICE_INTERNAL_STATE, ResultCode.InternalStateError, null);
                FireEvent_ServiceFinished();
                return ResultCode.InternalStateError;
            }

            // Set only after the page data is selected, so the next call takes the advancing
            // branch above.
            _State = StateType.WRITING_FIRMWARE_PAGES;

            // Update the progress
            SetProgress();

            result = SendServiceCommand(_WriteExtFlashCommand);
            if (result != ResultCode.SUCCESS)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, result, PendingCommand);
                FireEvent_ServiceFinished();
                return result;
            }
            return ResultCode.SUCCESS;
        }

        private ResultCode StartConfirmingFirmwareCRC()
        {
            // Entering this state adds nothing to the progress numerator, so repeated polls report
            // the same percentage with a rising call count.
            _State = StateType.CONFIRMING_FIRMWARE_CRC;

            //increase call number by one
            _CrcCallNum++;

            // Update the progress
            SetProgress();



            // The same command object is sent again for every poll; OnCommandCompleted reads its
            // reply state back.
            ResultCode result = SendServiceCommand(_CheckExtFlashCRCCommand);
            if (result != ResultCode.SUCCESS)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, result, PendingCommand);
                FireEvent_ServiceFinished();
                return result;
            }
            return ResultCode.SUCCESS;
        }

        private ResultCode StartExitingFirmwareUpdate()
        {
            _State = StateType.EXITING_PROGRAMMING_MODE;

            // Update the progress
            SetProgress();

            ResultCode resultCode = SendServiceCommand(_ExitProgramModeCommand);
            if (resultCode != ResultCode.SUCCESS)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
                return resultCode;
            }
            return ResultCode.SUCCESS;
        }

        protected override void OnCommandCompleted(ResultCode resultCode)
        {
            if (resultCode != ResultCode.SUCCESS)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
                return;
            }

            // Dispatches on the step whose command just succeeded.
            switch (_State)
            {
                case StateType.PREPARE_DEVICE_FOR_FIRMWARE_UPDATE:
                    StartSettingFirmwarePageRange();
                    break;
                case StateType.SETTING_FIRMWARE_PAGE_RANGE:
                    ReportProgress(GetStepPercent(), "Firmware range has been set successfully.", (int)ProgressReportArg.ProgressMsg.PGMSG_WRIG_FIRMWARE_FLASH_RANGE_DONE);
                    StartWritingFirmwarePage();
                    break;
                case StateType.WRITING_FIRMWARE_PAGES:
                    ReportProgress(GetStepPercent(), String.Format("Completed firmware page {0}/{1}", _CurrentPage, _TotalPages), (int)ProgressReportArg.ProgressMsg.PGMSG_FIRMWARE_WRITE_PAGE_DONE);
                    // Pages run from 0 to _TotalPages - 1: with 10 pages, the completions for
                    // pages 0 through 8 send the next page, and the completion for page 9 starts
                    // the CRC check.
                    if (_CurrentPage + 1 < _TotalPages)
                    {
                        StartWritingFirmwarePage();
                    }
                    else
                    {
                        StartConfirmingFirmwareCRC();
                    }
                    break;
                case StateType.CONFIRMING_FIRMWARE_CRC:
                    // Three reply outcomes are tested in order: success exits programming mode,
                    // still-waiting polls again after a sleep, and failure stops with
                    // SVC_EXCEPTION_EXT_FLASH_CRC.
                    if (_CheckExtFlashCRCCommand.IsCrcSuccess())
                    {
                        StartExitingFirmwareUpdate();
                    }
                    else if (_CheckExtFlashCRCCommand.IsWaiting())
                    {
                        // Blocks the thread that delivers this completion for one second before
                        // the next poll.
                        Thread.Sleep(STATUS_UPDATE_FWCRC_TIMEOUT);
                        // The first poll sets _CrcCallNum to 1. A waiting reply at 50 still sends
                        // a 51st poll, and a waiting reply at 51 ends the run with
                        // SVC_TIMEOUT_EXT_FLASH_CRC.
                        if (_CrcCallNum <= STATUS_UPDATE_FWCRC_MAX_CALL)
                        {
                            //Checking again
                            StartConfirmingFirmwareCRC();
                        }
                        else
                        {
                            ReportProgress(GetStepPercent(), "Firmware update CRC verification time out", (int)ProgressReportArg.ProgressMsg.PGMSG_FIRMWARE_INSTALLED_TIMEOUT);
                            StopService(ServiceCompletionType.FAILED_SERVICE_INTERNAL_STATE, ResultCode.SVC_TIMEOUT_EXT_FLASH_CRC, null);
                            FireEvent_ServiceFinished();
                        }
                    }
                    else if (_CheckExtFlashCRCCommand.IsCRCFailed())
                    {
                        ReportProgress(GetStepPercent(), "Firmware update installation failed (CRC)", (int)ProgressReportArg.ProgressMsg.PGMSG_FIRMWARE_INSTALLED_FAILED);
                        StopService(ServiceCompletionType.FAILED_SERVICE_INTERNAL_STATE, ResultCode.SVC_EXCEPTION_EXT_FLASH_CRC, null);
                        FireEvent_ServiceFinished();
                    }
                    break;
                case StateType.EXITING_PROGRAMMING_MODE:
                    // The final report passes 100 directly; GetStepPercent would stop below that,
                    // at 93 for 10 pages.
                    ReportProgress(100, "New Firmware has been installed.", (int)ProgressReportArg.ProgressMsg.PGMSG_FIRMWARE_INSTALLED);
                    StopService(ServiceCompletionType.FINISHED, ResultCode.SUCCESS, null);
                    FireEvent_ServiceFinished();

                    // Wipe state so this can be used again
                    ResetFirmwarePageState();
                    break;
                case StateType.RESETING_DEVICE:
                    ReportProgress(100, "New Firmware has been installed.", (int)ProgressReportArg.ProgressMsg.PGMSG_RESETING_DEVICE_UPDATE);
                    StopService(ServiceCompletionType.FINISHED, ResultCode.SUCCESS, null);
                    FireEvent_ServiceFinished();

                    // Wipe state so this can be used again
                    ResetFirmwarePageState();
                    break;
                // Any state with no command of its own, such as STARTING or the *_DONE states,
                // ends the run as an internal state error.
                default:
                    StopService(ServiceCompletionType.FAILED_SERVICE_INTERNAL_STATE, ResultCode.InternalStateError, null);
                    FireEvent_ServiceFinished();
                    break;
            }
        }

        /// <summary>
        /// A command that gets no reply ends the whole update with
        /// SVC_TIMEOUT_FIRMWARE_UPDATE_TIMEOUT, and no step is retried.
        /// </summary>
        protected override void OnCommandTimedOut()
        {
			StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, ResultCode.SVC_TIMEOUT_FIRMWARE_UPDATE_TIMEOUT, PendingCommand);
			FireEvent_ServiceFinished();
        }

        public void SetProgressObject(IProgress<ProgressReportArg> progress)
        {
            _Progress = progress;
        }

        /// <summary>
        /// Nothing is reported when no progress object was set; a msgEnum of -1 is passed through
        /// when the caller gives none.
        /// </summary>
        private void ReportProgress(int percent, string status, int msgEnum = -1)
        {
            if (_Progress == null)
            {
                return;
            }
            ProgressReportArg args = new ProgressReportArg(percent, status, msgEnum);
            _Progress.Report(args);
        }

        private int GetStepPercent()
        {
            int retVal;
            // Integer percent, truncated toward zero: 3 of 16 steps gives 18, and a zero total
            // gives 0 instead of dividing by zero.
            retVal = _TotalProgressStep != 0 ? (int)((double)_CurrentProgressStep / (double)_TotalProgressStep * 100.0) : 0;
            return retVal;
        }

        /// <summary>
        /// Called as each state is entered, before its command is sent; each state adds its fixed
        /// share to the numerator, matching the 6 + pages total.
        /// </summary>
        private void SetProgress()
        {
            if (_State == StateType.STARTING_FIRMWARE_UPDATE)
            {
                _CurrentProgressStep = 0;
                ReportProgress(_CurrentProgressStep, "Firmware installation is now starting.", (int)ProgressReportArg.ProgressMsg.PGMSG_START_UPDATE);
                return;
            }

            if (_State == StateType.PREPARE_DEVICE_FOR_FIRMWARE_UPDATE)
            {
                _CurrentProgressStep++;
                ReportProgress(GetStepPercent(), "Preparing controller.", (int)ProgressReportArg.ProgressMsg.PGMSG_PREPARING_CONTROLLER);
                return;
            }
            if (_State == StateType.SETTING_FIRMWARE_PAGE_RANGE)
            {
                _CurrentProgressStep += 2;
                ReportProgress(GetStepPercent(), "Validating firmware flash range.", (int)ProgressReportArg.ProgressMsg.PG_WRITING_FIRMWARE_FLASH_RANGE);
                return;
            }
            if (_State == StateType.WRITING_FIRMWARE_PAGES)
            {
                _CurrentProgressStep++;
                ReportProgress(GetStepPercent(), String.Format("Writing firmware page {0}/{1}.", _CurrentPage, _TotalPages), (int)ProgressReportArg.ProgressMsg.PGMSG_WRITE_FW_NUMBER);
                return;
            }
            if (_State == StateType.CONFIRMING_FIRMWARE_CRC)
            {
                ReportProgress(GetStepPercent(), String.Format("Validating firmware {0}.", _CrcCallNum), (int)ProgressReportArg.ProgressMsg.PGMSG_CRC_FIRMWARE);
                return;
            }
            if (_State == StateType.EXITING_PROGRAMMING_MODE)
            {
                _CurrentProgressStep += 2;
                ReportProgress(GetStepPercent(), String.Format("Exiting firmware update"), (int)ProgressReportArg.ProgressMsg.PGMSG_EXITING_FIRMWARE_UPDATE);
                return;
            }
            if (_State == StateType.RESETING_DEVICE)
            {
                _CurrentProgressStep++;
                ReportProgress(GetStepPercent(), "Reseting controller.", (int)ProgressReportArg.ProgressMsg.PGMSG_RESETING_DEVICE_UPDATE);
                return;
            }
        }
    }
}
