/*
 * Sends a flex block to the controller as a chain of commands driven by replies. SetFlexBlock must
 * be called first: it checks the data and copies it into a fixed buffer. StartService then
 * connects and sends the block-info command (WFI). Each successful reply reaches
 * OnCommandCompleted, which uses _State to choose the next step: the first data page, the next
 * page, a status query (CSQ), or finishing. Every send is preceded by a 10 ms pause. Any send
 * failure, failed reply or timeout stops the service and fires the finished event.
 */
using System;
using System.Threading;
using CALVAVO.Device;
using CALVAVO.GaldeNo;
using CALVAVO.Common;
using CALVAVO.Networking;
using CALVAVO.Model.Property;

namespace CALVAVO.Model.Services
{
    /// <summary>
    /// Writes a flex block to the controller.
    /// </summary>
    public class WriteFlexBlockService : ControllerServiceWithProgress
    {
        /// <summary>
        /// Upper bound on the block size accepted by SetFlexBlock, and the fixed length of
        /// _flexBlockBuffer.
        /// </summary>
        public static readonly UInt32 MAXIMUM_CONFIGURATION_SIZE = 16000;
        public static readonly int PRE_MESSAGE_WRITE_DELAY_MSEC = 10; //delay of 10ms required in between all write messages to controller.
        /// <summary>
        /// Number of extra CSQ status queries allowed after the first non-zero reply before the
        /// write is treated as a verification failure.
        /// </summary>
        public static readonly int MAX_NUM_CSQ_RETRIES = 10;

        private CommandWFI _WFICommand = new CommandWFI();
        private CommandWFD _WFDCommand = new CommandWFD();
        private CommandCSQ _CSQCommand = new CommandCSQ();
        /// <summary>
        /// Counts non-zero CSQ replies in the current wait; it is reset to zero just before polling
        /// begins.
        /// </summary>
        private int _numCsqCalled = 0;

        private byte[] _flexBlockBuffer = new byte[MAXIMUM_CONFIGURATION_SIZE];
        /// <summary>
        /// Stays zero until SetFlexBlock succeeds, and StartService relies on that to detect a
        /// missing block.
        /// </summary>
        private UInt32 _flexBlockActualSize = 0;
        private UInt32 _TotalFlexBlockBytesWritten = 0;
        private UInt32 _TotalBytesWritten = 0;
        /// <summary>
        /// Page count derived from the data size, and checked against the page count the caller
        /// supplies in the block info.
        /// </summary>
        private UInt16 _TotalFlexBlockPageCnt = 0;
        /// <summary>
        /// Selects how OnCommandCompleted handles the next reply, so it must be set before each
        /// command whose reply it governs is sent.
        /// </summary>
        private StateType _State = StateType.WRITING_FLEX_BLOCK_INFORMATION;
        private FlexBlockInfo _blockInfo;

        public enum StateType
        {
            WRITING_FLEX_BLOCK_INFORMATION, WRITING_FLEX_BLOCK_DATA, WAITING_FLEX_BLOCK_WRITE_COMPLETION,
        }

        public WriteFlexBlockService() : base(ServiceType.WRITE_FLEX_BLOCK)
        {
        }
        /// <summary>
        /// Assigns the read-only flex block data.
        /// </summary>
        /// <param name="blockData">The flex block data.</param>
        public void SetFlexBlock (FlexBlockInfo blockInfo, byte[] blockData, UInt32 blockDataActualSize) 
        {
            if (blockData == null)
            {
                throw new ArgumentNullException("blockData");
            }

            // An unsigned size cannot be negative, so only zero and sizes above 16000 are rejected
            // here.
            if ((blockDataActualSize <= 0) || (blockDataActualSize > MAXIMUM_CONFIGURATION_SIZE))
            {
                throw new ArgumentOutOfRangeException("blockDataActualSize");
            }

            // The state machine reads these fields while it runs, so changing them in the middle
            // of a write is refused.
            if (IsServiceRunning)
            {
                throw new System.Exception("Attempt to set data when running");
            }

            _flexBlockActualSize = blockDataActualSize;
            // Ceiling division: whole pages plus one for any remainder. For example, with a page
            // size of 256, 1000 bytes gives 3 full pages and a remainder of 232, so 4 pages.
            this._TotalFlexBlockPageCnt = Convert.ToUInt16 (blockDataActualSize / CommandWFD.MAXIMUM_DATA_PAGE_SIZE);
            if ((blockDataActualSize % CommandWFD.MAXIMUM_DATA_PAGE_SIZE) > 0) {
                this._TotalFlexBlockPageCnt++;
            }

            if (blockInfo.PageCnt != this._TotalFlexBlockPageCnt) {
                throw new ArgumentException ("WriteFlexBlockService: cannot confirm page count.");
            }

            this._blockInfo = blockInfo;
            // Copies only the first blockDataActualSize bytes, so blockData may be longer than the
            // block. An array shorter than that size makes Array.Copy throw.
            System.Array.Copy(blockData, _flexBlockBuffer, blockDataActualSize);
        }

        /// <summary>
        /// Starts the service.
        /// </summary>
        /// <param name="clientInstance">The GaldeNo client instance.</param>
        /// <returns>Result code.</returns>
        /// <remarks>
        /// This function assumes that SetFlexBlock was called first.
        /// </remarks>
        public override ResultCode StartService(Client clientInstance)
        {
            // Zero means SetFlexBlock has not been called successfully.
            if (_flexBlockActualSize <= 0)
            {
                throw new System.Exception("Attempt to start the service without assigning a configuration");
            }
            
            FireEvent_ServiceTaskinfo(ServiceType.WRITE_FLEX_BLOCK, ServiceSubTaskType.CONNECTING_TO_CONTROLLER);
            // The base class makes the connection, and nothing is sent if it fails.
            ResultCode resultCode = base.StartService(clientInstance);

            if (resultCode != ResultCode.SUCCESS)
            {
                return resultCode;
            }

            _TotalBytesWritten = 0;
            resultCode = StartWritingFlexBlockInformation();
            return resultCode;
        }
        private ResultCode StartWritingFlexBlockInformation ()
        {
            _State = StateType.WRITING_FLEX_BLOCK_INFORMATION;
            FireEvent_ServiceTaskinfo(ServiceType.WRITE_FLEX_BLOCK, ServiceSubTaskType.FLEX_BLOCK_INFO_TO_CONTROLLER);
            
            Thread.Sleep(PRE_MESSAGE_WRITE_DELAY_MSEC);

            _WFICommand.SetFlexBlockInfo (this._blockInfo);

            // A failure here means the command could not be sent. The controller's reply arrives
            // later through OnCommandCompleted.
            ResultCode resultCode = SendServiceCommand(this._WFICommand);
            if (resultCode != ResultCode.SUCCESS)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
            }

            return resultCode;
        }

        private void StartWritingFlexBlockPages()
        {  
            _State = StateType.WRITING_FLEX_BLOCK_DATA;
            // Doubles as the byte offset of the next page in the buffer, and it advances only when
            // a page is acknowledged.
            _TotalFlexBlockBytesWritten = 0;

            // Page 0 holds either a full page or, for a block smaller than one page, the whole
            // block.
            if (_flexBlockActualSize >= CommandWFD.MAXIMUM_DATA_PAGE_SIZE)
            {
                _WFDCommand.SetPageData(0, _flexBlockBuffer, 0, CommandWDA.MAXIMUM_DATA_PAGE_SIZE);
            }
            else
            {
                _WFDCommand.SetPageData(0, _flexBlockBuffer, 0, System.Convert.ToUInt16(_flexBlockActualSize));

            }
            FireEvent_ServiceTaskinfo(ServiceType.CONFIGURATION_TO_CONTROLLER, ServiceSubTaskType.FLEX_BLOCK_DATA_TO_CONTROLLER);
            
            Thread.Sleep(PRE_MESSAGE_WRITE_DELAY_MSEC);
            ResultCode resultCode = SendServiceCommand(_WFDCommand);

            if (resultCode != ResultCode.SUCCESS)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
            }
        }
        private void ContinueWritingFlexBlockPages()
        {
            // Page numbers are zero-based and follow on from the page just acknowledged.
            UInt16 iNextPageNo = Convert.ToUInt16(_WFDCommand.TargetPageNumber + 1);

            // The remaining bytes, capped at one page. Tracing the 1000-byte example: after three
            // acknowledged pages of 256 bytes, 768 bytes are written, so page 3 carries the last
            // 232. The 16000-byte limit keeps this value within UInt16.
            UInt16 pageSize = Convert.ToUInt16(_flexBlockActualSize - _TotalFlexBlockBytesWritten);
            if (pageSize > CommandWDA.MAXIMUM_DATA_PAGE_SIZE) {
                pageSize = CommandWDA.MAXIMUM_DATA_PAGE_SIZE;
            }
            _WFDCommand.SetPageData(iNextPageNo, _flexBlockBuffer, _TotalFlexBlockBytesWritten, pageSize);

            Thread.Sleep(PRE_MESSAGE_WRITE_DELAY_MSEC);
            ResultCode resultCode = SendServiceCommand(_WFDCommand);
            if (resultCode != ResultCode.SUCCESS)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
            }
        }

        private void StartCheckingForCompletion()
        {
            _State = StateType.WAITING_FLEX_BLOCK_WRITE_COMPLETION;
            // Tells the status query to report on the data-write command.
            _CSQCommand.SetCommandToCheck(_WFDCommand.CommandID);
            FireEvent_ServiceTaskinfo(ServiceType.CONFIGURATION_TO_CONTROLLER, ServiceSubTaskType.FLEX_BLOCK_WRITE_WAIT_FOR_COMPLETION);

            Thread.Sleep(PRE_MESSAGE_WRITE_DELAY_MSEC);
            ResultCode resultCode = SendServiceCommand(_CSQCommand);
            if (resultCode != ResultCode.SUCCESS)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
            }
        }

        protected override void OnCommandTimedOut()
        {
            // A timeout on any pending command, in any state, ends the whole service.
            StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, ResultCode.RESPONSE_TIMEOUT, PendingCommand);
            FireEvent_ServiceFinished();
        }

        protected override void OnCommandCompleted(ResultCode resultCode)
        {
            // A failed reply ends the service whatever the current state is.
            if (resultCode != ResultCode.SUCCESS)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
                return;
            }

            switch (_State)
            {
                case StateType.WRITING_FLEX_BLOCK_INFORMATION:
                    StartWritingFlexBlockPages();
                    break;
                case StateType.WRITING_FLEX_BLOCK_DATA:
                    // Progress counts only bytes whose page the controller has acknowledged.
                    _TotalFlexBlockBytesWritten = _TotalFlexBlockBytesWritten + _WFDCommand.TargetPageDataSize;
                    FireEvent_ServiceProgress(Convert.ToInt32(_TotalFlexBlockBytesWritten),Convert.ToInt32(_flexBlockActualSize));

                    // The last page has been acknowledged when its zero-based number plus one
                    // reaches the page count, for example page 3 of 4.
                    if (_WFDCommand.TargetPageNumber + 1 >= _blockInfo.PageCnt)
                    {
                        //last page was sent.
                        int iWriteCompleted = _WFDCommand.IsWriteCompleted();
                        // A result of 0 starts polling with CSQ, 1 finishes at once, and a
                        // negative result fails with ERROR_INVALID_FIELD.
                        if (iWriteCompleted == 0)
                        {
                            _numCsqCalled = 0;
                            StartCheckingForCompletion();
                        }
                        else if (iWriteCompleted == Decimal.ToInt16(Decimal.One))
                        {
                            StopService(ServiceCompletionType.FINISHED, ResultCode.SUCCESS, null);
                            FireEvent_ServiceTaskinfo(ServiceType.CONFIGURATION_TO_CONTROLLER, ServiceSubTaskType.FINISHED);
                            FireEvent_ServiceFinished();
                        }
                        else if (iWriteCompleted < 0)
                        {
                            StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, ResultCode.ERROR_INVALID_FIELD, PendingCommand);
                            FireEvent_ServiceFinished();
                        }
                    }
                    else
                    {
                        ContinueWritingFlexBlockPages();
                    }
                    break;
                case StateType.WAITING_FLEX_BLOCK_WRITE_COMPLETION:
                    // A success code of 0 ends the write successfully. Any other code is polled
                    // again.
                    if (_CSQCommand.GetSuccessCode() == 0)
                    {
                        StopService(ServiceCompletionType.FINISHED, ResultCode.SUCCESS, null);
                        FireEvent_ServiceTaskinfo(ServiceType.CONFIGURATION_TO_CONTROLLER, ServiceSubTaskType.FINISHED);
                        FireEvent_ServiceFinished();
                    }
                    else
                    {
                        _numCsqCalled++;
                        // The first non-zero reply sets the counter to 1, so the service sends up
                        // to 11 queries in all, the first plus 10 retries, before it gives up.
                        if (_numCsqCalled <= MAX_NUM_CSQ_RETRIES)
                        {
                            // Blocks the thread that handles the reply for 250 ms, plus the 10 ms
                            // pause before the next send.
                            Thread.Sleep(250);
                            StartCheckingForCompletion();
                        }
                        else
                        {
                            StopService(ServiceCompletionType.FAILED_INTERNAL_ERROR, ResultCode.ERROR_CONTROLLER_WRITE_FLEXBLOCK_VERIFY_CRC_FAIL, null);
                            FireEvent_ServiceFinished();
                        }
                    }
                    break;
                default:
                    // Guards against a _State value outside the three listed states.
                    StopService(ServiceCompletionType.FAILED_SERVICE_INTERNAL_STATE, ResultCode.SERVICE_INTERNAL_STATE_ERROR, null);
                    FireEvent_ServiceFinished();
                    break;
            }
        }
    }
}
