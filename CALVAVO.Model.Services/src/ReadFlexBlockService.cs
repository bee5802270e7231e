/*
 * Reads one flex block from the controller into a 16000-byte buffer. StartService sends the RFI
 * info command for the block number chosen beforehand, and a completed info reply yields a
 * FlexBlockInfo whose PageCnt and Size drive a loop of RFD page commands starting at page 0. Each
 * reply tells through IsRequestCompleted whether the controller had the data ready. When it did
 * not, the same request is sent again after 500 ms, up to MAX_NUM_RETRIES times, before the
 * service fails with BIGB_RC_EEPROM_ERROR. The read finishes only after the last page arrives and
 * the byte count matches the announced size.
 */
using CALVAVO.GaldeNo;
using System.Threading;
using CALVAVO.Device;


namespace CALVAVO.Model.Services
{
    public class ReadFlexBlockService : ControllerServiceWithProgress
    {
        public enum StateType
        {
            READING_FLEX_BLOCK_INFORMATION,
            READING_FLEX_BLOCK_PAGES
        };
        private StateType _State;

        public static readonly uint MAXIMUM_FLEX_PAGE_SIZE = 64;
        /// <summary>
        /// Buffer limit; each page is checked against the space left before it is copied.
        /// </summary>
        public static readonly uint MAXIMUM_FLEX_BLOCK_BUFFER_SIZE = 16000;
        /// <summary>
        /// Counts resends per request: the first send plus up to 10 resends, so a request that
        /// stays not ready waits about 5 seconds in 500 ms sleeps before the service fails.
        /// </summary>
        public static readonly uint MAX_NUM_RETRIES = 10;
        private CommandRFI _RFICommand = new CommandRFI();
        private CommandRFD _RFDCommand = new CommandRFD();
        /// <summary>
        /// Only the first _flexPageBufferReadSize bytes hold data from the current read.
        /// </summary>
        private byte[] _flexBlockBuffer = new byte[MAXIMUM_FLEX_BLOCK_BUFFER_SIZE];

        private uint _flexPageBufferReadSize;
        /// <summary>
        /// The block to request defaults to 1. It is read when the info command is built, so
        /// SetFlexBlockNumber must be called before StartService.
        /// </summary>
        private byte _flexBlockNumber = 1;

        /// <summary>
        /// Taken from the completed info reply and handed to the page command; its Size serves as
        /// both the progress total and the required final byte count.
        /// </summary>
        private FlexBlockInfo _fBlockInfo;
        /// <summary>
        /// The retry count returns to zero on a new start, after a successful info reply and once a
        /// page completes.
        /// </summary>
        private int NumRetry;

        public FlexBlockInfo FBlockInfo { get { return _fBlockInfo; } }

        /// <summary>
        /// Parses the first FLEX_BLOCK_1_SIZE bytes of the buffer and attaches the last info reply,
        /// so the result is meaningful only after a successful read.
        /// </summary>
        public FlexBlock1 GetFlexBlock1()
        {
            FlexBlock1 flexBlock1 = new FlexBlock1();
            flexBlock1.SetBlock1Buffer(_flexBlockBuffer, (uint)FlexBlock1.FLEX_BLOCK_1_SIZE);
            flexBlock1.ParseBuffer();
            flexBlock1.SetBlockInfo(FBlockInfo);

            return flexBlock1;
        }
        /// <summary>
        /// Returns the whole array; only the first FlexBlockSize bytes are valid.
        /// </summary>
        public byte[] FlexBlock
        {
            get
            {
                return _flexBlockBuffer;
            }
        }
        public uint FlexBlockSize
        {
            get
            {
                return _flexPageBufferReadSize;
            }
        }
        public void SetFlexBlockNumber(byte flexBlockNum)
        {
            _flexBlockNumber = flexBlockNum;
        }


        public ReadFlexBlockService() : base(ServiceType.READ_FLEX_BLOCK)
        {
        }

        /// <summary>
        /// Resets the byte count and the retry count so a rerun starts from zero; the read then
        /// continues from OnCommandCompleted.
        /// </summary>
        public override ResultCode StartService(Client clientInstance)
        {
            _flexPageBufferReadSize = 0;
            NumRetry = 0;

            FireEvent_ServiceTaskinfo(ServiceType.READ_FLEX_BLOCK, ServiceSubTaskType.CONNECTING_TO_CONTROLLER);

            ResultCode resultCode = base.StartService(clientInstance);
            if (resultCode != ResultCode.BIGB_RC_OK)
            {
                return resultCode;
            }
            resultCode = StartReadingFlexBlockInfo();

            return resultCode;
        }

        /// <summary>
        /// Also used for retries, so it clears the info command and the byte count before every
        /// send.
        /// </summary>
        private ResultCode StartReadingFlexBlockInfo()
        {
            _State = StateType.READING_FLEX_BLOCK_INFORMATION;
            _flexPageBufferReadSize = 0;

            _RFICommand.ResetFlexBlockInfo();
            _RFICommand.SetFlexBlockNumToRead(_flexBlockNumber);

            FireEvent_ServiceTaskinfo(ServiceType.READ_FLEX_BLOCK, ServiceSubTaskType.FLEX_BLOCK_INFO_FROM_CONTROLLER);

            ResultCode resultCode = SendServiceCommand(_RFICommand);
            if (resultCode != ResultCode.BIGB_RC_OK)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
                return resultCode;
            }
            return ResultCode.BIGB_RC_OK;
        }

        /// <summary>
        /// Hands the info reply to the page command, then requests page 0.
        /// </summary>
        private void StartReadingFlexBlockPages()
        {
            _State = StateType.READING_FLEX_BLOCK_PAGES;
            _flexPageBufferReadSize = 0;

            _RFDCommand.TargetPageNumber = 0;
            _RFDCommand.SetFlexBlockInfo(_fBlockInfo);

            FireEvent_ServiceTaskinfo(ServiceType.READ_FLEX_BLOCK, ServiceSubTaskType.FLEX_BLOCK_DATA_FROM_CONTROLLER);

            ResultCode resultCode = SendServiceCommand(_RFDCommand);
            if (resultCode != ResultCode.BIGB_RC_OK)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
            }
        }

        /// <summary>
        /// Sends the page command as it stands. This covers both the next page after a success and
        /// a resend of the same page after a not-ready reply, because the callback raises the page
        /// number only on success.
        /// </summary>
        private void ContinueReadingFlexBlockPages()
        {
            ResultCode resultCode = SendServiceCommand(_RFDCommand);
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
        /// In each state IsRequestCompleted has three outcomes: 1 moves on, 0 retries after 500 ms,
        /// and any other value stops the service with the reply's result code.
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
                case StateType.READING_FLEX_BLOCK_INFORMATION:
                    if (_RFICommand.IsRequestCompleted() == 1)
                    {
                        NumRetry = 0;
                        _fBlockInfo = _RFICommand.GetFlexBlockInfo();
                        StartReadingFlexBlockPages();
                    }
                    else if (_RFICommand.IsRequestCompleted() == 0)
                    {
                        NumRetry += 1;
                        // NumRetry runs 1 to 10 on successive not-ready replies, and the eleventh
                        // not-ready reply fails the service.
                        if (NumRetry <= MAX_NUM_RETRIES)
                        {
                            Thread.Sleep(500); // Sleep for some time and then retry
                            // Restarting through StartReadingFlexBlockInfo resends the info
                            // request and fires the task info event again.
                            StartReadingFlexBlockInfo();
                        }
                        else
                        {
                             StopService(ServiceCompletionType.FAILED_INTERNAL_ERROR, ResultCode.BIGB_RC_EEPROM_ERROR, PendingCommand);
                            FireEvent_ServiceFinished();
                        }
                    }
                    else
                    {
                        StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                        FireEvent_ServiceFinished();
                    }

                    break;

                case StateType.READING_FLEX_BLOCK_PAGES:

                    if (_RFDCommand.IsRequestCompleted() == 1)
                    {
                       NumRetry = 0;
                        // Written as a subtraction so the sum cannot wrap. With 15990 bytes held,
                        // only 10 more fit, so a 64-byte page fails.
                        if ((uint)_RFDCommand.GetDataBytes().Length > MAXIMUM_FLEX_BLOCK_BUFFER_SIZE - _flexPageBufferReadSize)
                        {
                            StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, ResultCode.BIGB_RC_CONFIG_SIZE_TOO_LARGE, PendingCommand);
                            FireEvent_ServiceFinished();
                            return;
                        }
                        for (int i = 0; i < _RFDCommand.GetDataBytes().Length; i++)
                        {
                            _flexBlockBuffer[_flexPageBufferReadSize + i] = _RFDCommand.GetDataBytes()[i];
                        }
                        _flexPageBufferReadSize += (uint)_RFDCommand.GetDataBytes().Length;
                        // Progress is the bytes read so far against the size from the info reply.
                        FireEvent_ServiceProgress(System.Convert.ToInt32(_flexPageBufferReadSize),
                            System.Convert.ToInt32(_fBlockInfo.Size));

                        // Sleep here as many customers cannot use GUI to read configuration.
                        Thread.Sleep(5);

                        // Check if we are done.
                        if (_RFDCommand.TargetPageNumber + 1 >= _fBlockInfo.PageCnt)
                        {
                            // A read size that differs from the info reply fails the service.
                            if (_flexPageBufferReadSize != _fBlockInfo.Size)
                            {
                                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, ResultCode.BIGB_RC_GENERAL_ERROR, PendingCommand);
                                FireEvent_ServiceFinished();
                                return;
                            }
                            // Success needs both the last page and a matching size. For example,
                            // PageCnt 2 with Size 100 needs exactly 100 bytes from pages 0 and 1.
                            StopService(ServiceCompletionType.FINISHED, ResultCode.BIGB_RC_OK, null);
                            FireEvent_ServiceTaskinfo(ServiceType.CONFIGURATION_FROM_CONTROLLER, ServiceSubTaskType.FINISHED);
                            FireEvent_ServiceFinished();
                        }
                        else
                        {
                            // Raised only here, after a page is stored, so a retried page keeps
                            // its number. With PageCnt 4, pages 0 to 3 are read and page 3 ends
                            // the loop.
                            _RFDCommand.TargetPageNumber++;
                            ContinueReadingFlexBlockPages();
                        }

                    }
                    else if (_RFDCommand.IsRequestCompleted() == 0)
                    {
                        NumRetry += 1;
                        if (NumRetry <= MAX_NUM_RETRIES)
                        {
                            Thread.Sleep(500); // Sleep for some time and then retry
                             // Resends the same page, since the page number was not raised.
                             ContinueReadingFlexBlockPages();
                        }
                        else
                        {
                             StopService(ServiceCompletionType.FAILED_INTERNAL_ERROR, ResultCode.BIGB_RC_EEPROM_ERROR, PendingCommand);
                            FireEvent_ServiceFinished();
                        }
                    }
                    else
                    {
                        StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                        FireEvent_ServiceFinished();
                    }

                    break;
                default:
                    // Reached only if _State holds a value outside the two states.
                    StopService(ServiceCompletionType.FAILED_SERVICE_INTERNAL_STATE, ResultCode.BIGB_RC_GENERAL_ERROR, null);
                    FireEvent_ServiceFinished();
                    break;
            }
        }

    }
}
