/*
 * Runs a polling cycle that keeps a FunctionalMonitor fed with live controller data. A one-shot
 * timer starts each tick with a bit-array read (the DSBE command). When that read completes,
 * exactly one further command is sent: a lockout log step, the terminal states, or an ISD step.
 * When that command completes, it picks the next step into _AlternatingState and re-arms the
 * timer, so each tick sends a bit-array read followed by one rotating read. _State records which
 * command is pending, and OnCommandCompleted uses it to decide how to read the reply. StartService
 * begins the cycle with a lockout log read rather than a timer tick.
 */
using System;
using System.Collections.Generic;
using System.Timers;

using log4net;
using CALVAVO.GaldeNo;
using CALVAVO.Device;

namespace CALVAVO.Model.Services
{
    /// <summary>
    /// Command-driven live monitor: each Start* method sets _State and sends one command, and
    /// OnCommandCompleted consumes the reply and chooses what comes next.
    /// </summary>
    public class LiveMonitorService : ControllerService
    {
        /// <summary>
        /// The rotating read to send after the next bit-array read completes; it is set in
        /// OnCommandCompleted and consumed in the READING_BIT_ARRAYS case.
        /// </summary>
        private enum AlternatingStateType
        {
            GET_LOCKOUT_LOG_INFORMATION,
            GET_LOCKOUT_LOG_FIRST_ENTRY,
            GET_LOCKOUT_LOG_NEXT_ENTRY,
            GET_TERMINAL_STATES,
            GET_ISD_CHANNEL,
            GET_ISD_DEVICE,
            GET_ISD_CHANNELS_UPPER,
            GET_ISD_CHAIN_INFO
        };

        /// <summary>
        /// Chosen in StartService from the client type; a TCP client gives NETWORK, and any other
        /// client gives USB.
        /// </summary>
        public enum ConnectionMediumType
        {
            USB,
            NETWORK
        };

        /// <summary>
        /// The command currently awaiting a reply; OnCommandCompleted switches on it to decide
        /// which command object's data to read.
        /// </summary>
        public enum StateType
        {
            READING_LOCKOUT_LOG_INFORMATION,
            READING_LOCKOUT_LOG_ENTRIES,
            READING_BIT_ARRAYS,
            READING_TERMINAL_STATES,
            READING_ISD_CHANNELS,
            READING_ISD_DEVICE,
            READING_ISD_CHANNELS_UPPER,
            READING_ISD_CHAIN_INFO
        };

        #region Constant, Static and Readonly

        /// <summary>
        /// Used for network clients, giving one tick every 100 ms.
        /// </summary>
        public static readonly double LIVE_MONITOR_SERVICE_SLOW_UPDATE_RATE_MSEC = 100.0;
        /// <summary>
        /// Used for USB clients and as the timer interval before StartService picks a medium.
        /// </summary>
        public static readonly double LIVE_MONITOR_SERVICE_FAST_UPDATE_RATE_MSEC = 5.0;

        private double _LiveServiceUpdateRateMsec = LIVE_MONITOR_SERVICE_FAST_UPDATE_RATE_MSEC;

        /// <summary>
        /// Holds CommandDSBE2 or CommandDSBE, chosen by protocol ID in the constructor; both are
        /// read through the base type's bit-array properties.
        /// </summary>
        private readonly CommandDSBEBase _DSBECommand;
        private readonly CommandDTXE _DTXECommand = new CommandDTXE();
        private readonly CommandGLL _GLLCommand = new CommandGLL();
        private readonly CommandDLL _DLLCommand = new CommandDLL();

        /// <summary>
        /// A one-shot timer: AutoReset is false, so each completion handler must set Enabled again
        /// to schedule the next tick.
        /// </summary>
        private readonly Timer _UpdateIntervalTimer = new Timer();

        /// <summary>
        /// Filled with the six ID-keyed bit arrays from each DSBE reply and passed to the monitor;
        /// the same instance is reused on every tick.
        /// </summary>
        private readonly BitArrayData _BitArrayData = new BitArrayData();
        /// <summary>
        /// Receives the status bit array from the DSBE reply, kept apart from the six ID-keyed
        /// arrays.
        /// </summary>
        private readonly BitArray _StatusOutputStatesData = new BitArray(CommandDSBEBase.BIT_ARRAY_SIZE);
        /// <summary>
        /// One preallocated array per terminal module, created in the constructor and refilled in
        /// place on each terminal-states reply.
        /// </summary>
        private readonly BitArray[] _TerminalStatesBitArrays = new BitArray[CommandDTXE.TOTAL_BIT_ARRAYS];
        /// <summary>
        /// Cleared at the start of each lockout log read and rebuilt one entry per DLL reply; the
        /// same list instance is handed to the monitor every time.
        /// </summary>
        private List<FaultLogRecord> _LockoutLogRecords = new List<FaultLogRecord>();

        private readonly CommandRISD _RISDCommand = new CommandRISD();
        private readonly CommandRISI _RISICommand = new CommandRISI();

        // Start XM32
        private readonly CommandRISD3A _RISDCommand3A = new CommandRISD3A();
        private readonly CommandRISD3B _RISDCommand3B = new CommandRISD3B();

        // Chains
        private readonly CommandRISO _RISOCommand = new CommandRISO();
        private readonly CommandRISC _RISCCommand = new CommandRISC();

        // Optimize reading channel info
        private IsdChannelInfo[] _ChannelInfos = new IsdChannelInfo[4];
        /// <summary>
        /// Counts terminal-state passes between ISD reads. It starts at 50, so the first pass with
        /// ISD enabled reads ISD at once, because 50 &gt;= 50 holds for both the USB skip of 50 and
        /// the network skip of 5. StartService does not reset it.
        /// </summary>
        private int _isdReadCounter = 50;

        /// <summary>
        /// Optional consumer; every update call is guarded by a null check, so the cycle runs
        /// without reporting when no monitor is set.
        /// </summary>
        private FunctionalMonitor _FunctionalMonitor;
        private StateType _State;
        private AlternatingStateType _AlternatingState;

        #endregion

        #region Constructors

        /// <summary>
        /// Protocol IDs of 9 and above use the DSBE2 command variant, and lower IDs use DSBE. The
        /// timer is wired up here but stays disabled until a completed command enables it.
        /// </summary>
        public LiveMonitorService(uint protocolID) :
            base(ServiceType.LIVE_MODE)
        {
            for (int index = 0; index < CommandDTXE.TOTAL_BIT_ARRAYS; index++)
            {
                // Each module array is sized to the terminal bytes per module, which matches the
                // length later passed to SetArrayData.
                _TerminalStatesBitArrays[index] = new BitArray(CommandDTXE.TERMINAL_BYTES_PER_MODULE);
            }

            if (protocolID >= 9)
            {
                _DSBECommand = new CommandDSBE2();
            }
            else
            {
                _DSBECommand = new CommandDSBE();
            }

            // The timer is one-shot and off. The interval set here is overridden by
            // SetLiveMonitorConnectionMedium when the service starts.
            _UpdateIntervalTimer.AutoReset = false;
            _UpdateIntervalTimer.Enabled = false;
            _UpdateIntervalTimer.Interval = _LiveServiceUpdateRateMsec;
            _UpdateIntervalTimer.Elapsed += EventHandlerUpdateIntervalTimerElapsed;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Timer tick. If the service has stopped in the meantime, the tick is dropped and the
        /// timer stays off, which ends the cycle.
        /// </summary>
        private void EventHandlerUpdateIntervalTimerElapsed(object sender, EventArgs e)
        {
            _UpdateIntervalTimer.Enabled = false;

            if (!IsServiceRunning)
            {
                return;
            }

            StartReadingBitArrayData();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Starts every tick. Its completion handler reports the bit arrays and then sends the
        /// queued rotating read. A send failure stops the service and reports it finished.
        /// </summary>
        private ResultCode StartReadingBitArrayData()
        {
            _State = StateType.READING_BIT_ARRAYS;

            ResultCode resultCode = SendServiceCommand(_DSBECommand);

            if (resultCode != ResultCode.SUCCESS)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();

                return resultCode;
            }

            return ResultCode.SUCCESS;
        }

        private ResultCode StartReadingIsdChannels()
        {
            _State = StateType.READING_ISD_CHANNELS;

            ResultCode resultCode = ResultCode.SUCCESS;
            // The cases follow the IsdChannelRequired values noted beside them. NONE and unknown
            // values send nothing; the cycle goes on at the lockout log on the next tick.
            switch (_RequiredIsdChannel)
            {
                case 0: // IsdChannelRequired.NONE
                    _AlternatingState = AlternatingStateType.GET_LOCKOUT_LOG_INFORMATION;
                    _UpdateIntervalTimer.Enabled = true;
                    return ResultCode.SUCCESS;
                case 1: // IsdChannelRequired.ONE
                    resultCode = SendServiceCommand(_RISDCommand);
                    break;
                case 2: // IsdChannelRequired.FIRST
                    resultCode = SendServiceCommand(_RISDCommand3A);
                    break;
                case 3: // IsdChannelRequired.TOP
                    resultCode = SendServiceCommand(_RISDCommand3B);
                    break;
                // BOTH first reads the lower four channels through the 3A command; the completion
                // handler then moves to GET_ISD_CHANNELS_UPPER to read the upper four through 3B.
                case 4: // IsdChannelRequired.BOTH
                    resultCode = SendServiceCommand(_RISDCommand3A);
                    break;
                default:
                    _AlternatingState = AlternatingStateType.GET_LOCKOUT_LOG_INFORMATION;
                    _UpdateIntervalTimer.Enabled = true;
                    return ResultCode.SUCCESS;
            }

            if (resultCode != ResultCode.SUCCESS)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();

                return resultCode;
            }

            return ResultCode.SUCCESS;
        }

        /// <summary>
        /// Second half of the BOTH case, sent only after the 3A read has completed and been
        /// reported.
        /// </summary>
        private ResultCode StartReadingIsdChannelsUpper()
        {
            _State = StateType.READING_ISD_CHANNELS_UPPER;

            ResultCode resultCode = SendServiceCommand(_RISDCommand3B);

            if (resultCode != ResultCode.SUCCESS)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();

                return resultCode;
            }

            return ResultCode.SUCCESS;
        }

        /// <summary>
        /// Index -1 means no chain request is pending. ChainRequest is reset to this shared
        /// instance after a chain read completes.
        /// </summary>
        private readonly static LiveChain CHAIN_DEFAULT = new LiveChain(-1, -1);

        /// <summary>
        /// Sent only when a chain request with Index &gt;= 0 is pending. Cmd values above 4 use
        /// RISC and all other values use RISO. A negative index would be clamped to channel 0.
        /// </summary>
        private ResultCode StartReadingIsdChainInfo()
        {
            _State = StateType.READING_ISD_CHAIN_INFO;

            ResultCode resultCode;
            if (_ChainRequest.Cmd > 4)
            {
                _RISCCommand.Channel = (uint)(_ChainRequest.Index < 0 ? 0 : _ChainRequest.Index);
                resultCode = SendServiceCommand(_RISCCommand);
            }
            else // 4, Test to obtain Input or Output chains
            {
                _RISOCommand.Channel = (uint)(_ChainRequest.Index < 0 ? 0 : _ChainRequest.Index);
                resultCode = SendServiceCommand(_RISOCommand);
            }

            if (resultCode != ResultCode.SUCCESS)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();

                return resultCode;
            }

            return resultCode;
        }

        // End XM32

        private ResultCode StartReadingIsdDevice()
        {
            // Reapplies the channel and device indexes before sending, so the read always uses the
            // latest values set through the ISD properties.
            _State = StateType.READING_ISD_DEVICE;

            _RISICommand.Channel = _IsdChannelIndex;
            _RISICommand.DeviceOffset = _IsdDeviceIndex;

            ResultCode resultCode = SendServiceCommand(_RISICommand);

            if (resultCode != ResultCode.SUCCESS)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();

                return resultCode;
            }

            return ResultCode.SUCCESS;
        }

        /// <summary>
        /// Reads all terminal module states in one command. The completion handler copies each
        /// module's bytes and then decides whether this pass goes on to ISD.
        /// </summary>
        private ResultCode StartReadingTerminalStates()
        {
            _State = StateType.READING_TERMINAL_STATES;

            ResultCode resultCode = SendServiceCommand(_DTXECommand);

            if (resultCode != ResultCode.SUCCESS)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();

                return resultCode;
            }

            return ResultCode.SUCCESS;
        }

        /// <summary>
        /// The log count comes back in _GLLCommand.TotalLogRecords. Clearing the list here means
        /// each lockout log pass reports only the entries read in that pass.
        /// </summary>
        private ResultCode StartReadingLockoutLogInformation()
        {
            _State = StateType.READING_LOCKOUT_LOG_INFORMATION;

            _LockoutLogRecords.Clear();

            ResultCode resultCode = SendServiceCommand(_GLLCommand);

            if (resultCode != ResultCode.SUCCESS)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();

                return resultCode;
            }

            return ResultCode.SUCCESS;
        }

        /// <summary>
        /// Begins at log index 0. Each entry is a separate command, interleaved with a bit-array
        /// read on each tick.
        /// </summary>
        private void StartReadingLockoutLogEntries()
        {
            _State = StateType.READING_LOCKOUT_LOG_ENTRIES;

            _DLLCommand.LogIndex = 0;
            ResultCode resultCode = SendServiceCommand(_DLLCommand);

            if (resultCode != ResultCode.SUCCESS)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
            }
        }

        private void ContinueReadingLockoutLogEntries()
        {
            _State = StateType.READING_LOCKOUT_LOG_ENTRIES;

            // Moves to the next entry. The completion handler stops once LogIndex + 1 reaches the
            // total, so for 3 records the indexes read are 0, 1 and 2.
            _DLLCommand.LogIndex++;
            ResultCode resultCode = SendServiceCommand(_DLLCommand);

            if (resultCode != ResultCode.SUCCESS)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
            }
        }

        /// <summary>
        /// A timeout is not counted against the error tolerance in OnCommandCompleted; it stops the
        /// service at once.
        /// </summary>
        protected override void OnCommandTimedOut()
        {
            StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, ResultCode.SERVICE_SEND_TIMEOUT, PendingCommand);
            FireEvent_ServiceFinished();
        }
        /// <summary>
        /// Failed completions are tolerated up to this count. With _numError starting at 0, the
        /// first ten failures only raise the count, and the eleventh consecutive unforgiven failure
        /// stops the service.
        /// </summary>
        private const uint _maxNumError = 10u;
        private uint _numError = 0u;
        private uint _numGoodPostError = 0u;

        /// <summary>
        /// Applies the error tolerance first, then switches on _State to consume the reply. A
        /// tolerated failure still falls through to the state switch and uses whatever the command
        /// object holds.
        /// </summary>
        protected override void OnCommandCompleted(ResultCode resultCode)
        {
            if (resultCode != ResultCode.SUCCESS)
            {
                // Reached with _numError already at 10; the counter is reset so that a later
                // StartService begins clean, although StartService resets it as well.
                if (_numError >= _maxNumError)
                {
                    _numError = 0u;
                    StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                    FireEvent_ServiceFinished();
                    return;
                }
                else
                {
                    ++_numError;
                }
            }
            else
            {
                // Only decrement after maxNumError successes...
                if (_numError > 0u)
                {
                    // Each error is forgiven after eleven successes: the counter must pass 10
                    // before one error is removed. For example, after 2 errors, 22 successes bring
                    // _numError back to 0. _numGoodPostError is not cleared by a new failure.
                    ++_numGoodPostError;
                    if (_numGoodPostError > _maxNumError)
                    {
                        if (_numError > 0u)
                            --_numError;
                        _numGoodPostError = 0u;
                    }
                }
            }

            // Every branch except the bit-array one re-arms the timer after choosing the next
            // read, so the rotating read always waits for a fresh tick and its bit-array read.
            switch (_State)
            {
                case StateType.READING_LOCKOUT_LOG_INFORMATION:
                    // With no records the empty list is still reported, so the monitor sees a
                    // cleared lockout log, and the entry reads are skipped.
                    if (_GLLCommand.TotalLogRecords > 0)
                    {
                        _AlternatingState = AlternatingStateType.GET_LOCKOUT_LOG_FIRST_ENTRY;
                    }
                    else
                    {
                        _FunctionalMonitor?.UpdateMonitor(_LockoutLogRecords);
                        _AlternatingState = AlternatingStateType.GET_TERMINAL_STATES;
                    }
                    _UpdateIntervalTimer.Enabled = true;

                    break;

                case StateType.READING_LOCKOUT_LOG_ENTRIES:
                    // LogIndex + 1 is the number of entries read so far, because indexes start at
                    // 0.
                    _LockoutLogRecords.Add(_DLLCommand.LogRecord);

                    if (_DLLCommand.LogIndex + 1 >= _GLLCommand.TotalLogRecords)
                    {
                        _FunctionalMonitor?.UpdateMonitor(_LockoutLogRecords);
                        _AlternatingState = AlternatingStateType.GET_TERMINAL_STATES;
                    }
                    else
                    {
                        _AlternatingState = AlternatingStateType.GET_LOCKOUT_LOG_NEXT_ENTRY;
                    }
                    _UpdateIntervalTimer.Enabled = true;

                    break;

                case StateType.READING_TERMINAL_STATES:
                    // Each module's bytes are copied into the preallocated array, which is then
                    // reported with its module index converted to ushort.
                    if (_FunctionalMonitor != null)
                    {
                        for (int index = 0; index < CommandDTXE.TOTAL_BIT_ARRAYS; index++)
                        {
                            _TerminalStatesBitArrays[index].SetArrayData(
                              _DTXECommand.TerminalStatesBitArrays[index],
                              CommandDTXE.TERMINAL_BYTES_PER_MODULE);

                            _FunctionalMonitor.UpdateMonitor(
                              Convert.ToUInt16(index),
                              _TerminalStatesBitArrays[index]);
                        }
                    }

                    // ISD is polled on only some terminal passes. With a skip of 50 (USB) the
                    // counter reaches it on every 51st pass, and with 5 (network) on every 6th.
                    // Negative required values count as no ISD.
                    if (_RequiredIsdChannel > 0)
                    {
                        if (_isdReadCounter >= _isdRatioSkip)
                        {
                            _isdReadCounter = 0;
                            _AlternatingState = AlternatingStateType.GET_ISD_CHANNEL;
                        }
                        else
                        {
                            ++_isdReadCounter;
                            _AlternatingState = AlternatingStateType.GET_LOCKOUT_LOG_INFORMATION;
                        }
                    }
                    else
                    {
                        _AlternatingState = AlternatingStateType.GET_LOCKOUT_LOG_INFORMATION;
                    }

                    _UpdateIntervalTimer.Enabled = true;

                    break;

                case StateType.READING_ISD_CHANNELS:
                    {
                        // Tells the monitor how many of the four slots hold current data in a
                        // given layout: 1 for ONE, 2 for the lower block, 3 for the upper block.
                        int parsedIsdChannels = 0;
                        switch (_RequiredIsdChannel)
                        {
                            // ONE fills only slots 0 and 1; slots 2 and 3 keep whatever an earlier
                            // read left there, or null if there was none.
                            case 1: // IsdChannelRequired.ONE
                                _ChannelInfos[0] = this._RISDCommand.IsdChannelInfoChannel1.CreateCopy();
                                _ChannelInfos[1] = this._RISDCommand.IsdChannelInfoChannel2.CreateCopy();
                                parsedIsdChannels = 1;
                                break;
                            case 2: // IsdChannelRequired.FIRST
                                _ChannelInfos[0] = this._RISDCommand3A.IsdChannelInfo1.CreateCopy();
                                _ChannelInfos[1] = this._RISDCommand3A.IsdChannelInfo2.CreateCopy();
                                _ChannelInfos[2] = this._RISDCommand3A.IsdChannelInfo3.CreateCopy();
                                _ChannelInfos[3] = this._RISDCommand3A.IsdChannelInfo4.CreateCopy();
                                parsedIsdChannels = 2;
                                break;
                            case 3: // IsdChannelRequired.TOP
                                _ChannelInfos[0] = this._RISDCommand3B.IsdChannelInfo5.CreateCopy();
                                _ChannelInfos[1] = this._RISDCommand3B.IsdChannelInfo6.CreateCopy();
                                _ChannelInfos[2] = this._RISDCommand3B.IsdChannelInfo7.CreateCopy();
                                _ChannelInfos[3] = this._RISDCommand3B.IsdChannelInfo8.CreateCopy();
                                parsedIsdChannels = 3;
                                break;
                            case 4: // IsdChannelRequired.BOTH
                                _ChannelInfos[0] = this._RISDCommand3A.IsdChannelInfo1.CreateCopy();
                                _ChannelInfos[1] = this._RISDCommand3A.IsdChannelInfo2.CreateCopy();
                                _ChannelInfos[2] = this._RISDCommand3A.IsdChannelInfo3.CreateCopy();
                                _ChannelInfos[3] = this._RISDCommand3A.IsdChannelInfo4.CreateCopy();
                                parsedIsdChannels = 2;
                                break;
                            case 0: // IsdChannelRequired.NONE
                            default:
                                break;
                        }

                        if (_FunctionalMonitor != null)
                        {
                            _FunctionalMonitor.UpdateMonitorIsdChannels4(_ChannelInfos, parsedIsdChannels);
                        }

                        // After the lower block of a BOTH read, the upper block is read next;
                        // otherwise a pending chain request takes priority over the device read.
                        if (_RequiredIsdChannel == 4 && parsedIsdChannels == 2)
                        {
                            _AlternatingState = AlternatingStateType.GET_ISD_CHANNELS_UPPER;
                        }
                        else if (_ChainRequest.Index >= 0)
                        {
                            _AlternatingState = AlternatingStateType.GET_ISD_CHAIN_INFO;
                        }
                        else
                        {
                            _AlternatingState = AlternatingStateType.GET_ISD_DEVICE;
                        }

                        _UpdateIntervalTimer.Enabled = true;

                        break;
                    }
                case StateType.READING_ISD_CHANNELS_UPPER:
                    // The slots are overwritten with channels 5 to 8, replacing the lower block
                    // that was reported just before.
                    _ChannelInfos[0] = this._RISDCommand3B.IsdChannelInfo5.CreateCopy();
                    _ChannelInfos[1] = this._RISDCommand3B.IsdChannelInfo6.CreateCopy();
                    _ChannelInfos[2] = this._RISDCommand3B.IsdChannelInfo7.CreateCopy();
                    _ChannelInfos[3] = this._RISDCommand3B.IsdChannelInfo8.CreateCopy();

                    if (_FunctionalMonitor != null)
                    {
                        _FunctionalMonitor.UpdateMonitorIsdChannels4(_ChannelInfos, 3);
                    }

                    if (_ChainRequest.Index >= 0)
                    {
                        _AlternatingState = AlternatingStateType.GET_ISD_CHAIN_INFO;
                    }
                    else
                    {
                        _AlternatingState = AlternatingStateType.GET_ISD_DEVICE;
                    }

                    _UpdateIntervalTimer.Enabled = true;
                    break;

                case StateType.READING_ISD_CHAIN_INFO:
                    // Index can be negative here if ChainRequest was reset between sending and
                    // completion; in that case nothing is reported and the cycle moves on to the
                    // device read.
                    if (_ChainRequest.Index >= 0)
                    {
                        // Cmd 4 takes its data from RISO; any other Cmd takes it from RISC.
                        _IsdChainInfo = _ChainRequest.Cmd == 4 // Test for Input/Output chains
                            ? (new IsdChainInfo(_RISOCommand.ChannelIndex, _RISOCommand.Types, _RISOCommand.Count))
                            : (new IsdChainInfo(_RISCCommand.ChannelIndex, _RISCCommand.Types, _RISCCommand.Count));

                        if (_FunctionalMonitor != null)
                        {
                            _FunctionalMonitor.UpdateMonitorIsdChainInfo(_IsdChainInfo);
                        }

                        _ChainRequest = LiveMonitorService.CHAIN_DEFAULT; // We've completed the requested chain reads, reset to default.
                    }

                    // The device read always follows the chain step, so each ISD pass ends with
                    // one device read before returning to the lockout log.
                    _AlternatingState = AlternatingStateType.GET_ISD_DEVICE;
                    _UpdateIntervalTimer.Enabled = true;

                    break;

                case StateType.READING_ISD_DEVICE:
                    // Stores a copy, so the stored value does not follow the command object when
                    // it is reused.
                    _IsdDeviceInfo = _RISICommand.IsdDeviceInfo.CreateCopy();

                    if (_FunctionalMonitor != null)
                    {
                        _FunctionalMonitor.UpdateMonitorIsdDeviceInfo(_IsdDeviceInfo);
                    }

                    _AlternatingState = AlternatingStateType.GET_LOCKOUT_LOG_INFORMATION;

                    _UpdateIntervalTimer.Enabled = true;

                    break;

                case StateType.READING_BIT_ARRAYS:
                    // Six arrays are stored under their IDs, each with the size reported by the
                    // reply, which can differ between the DSBE variants.
                    _BitArrayData.SetBitArray(
                      CommandDSBEBase.BIT_ARRAY_ID_CONTROL,
                      _DSBECommand.BitArrayControl,
                      _DSBECommand.BitArraySize);

                    _BitArrayData.SetBitArray(
                      CommandDSBEBase.BIT_ARRAY_ID_LIVE,
                      _DSBECommand.BitArrayLive,
                      _DSBECommand.BitArraySize);

                    _BitArrayData.SetBitArray(
                      CommandDSBEBase.BIT_ARRAY_ID_FAULT,
                      _DSBECommand.BitArrayFault,
                      _DSBECommand.BitArraySize);

                    _BitArrayData.SetBitArray(
                      CommandDSBEBase.BIT_ARRAY_ID_ALT1,
                      _DSBECommand.BitArrayAlternate1,
                      _DSBECommand.BitArraySize);

                    _BitArrayData.SetBitArray(
                      CommandDSBEBase.BIT_ARRAY_ID_ALT2,
                      _DSBECommand.BitArrayAlternate2,
                      _DSBECommand.BitArraySize);

                    _BitArrayData.SetBitArray(
                      CommandDSBEBase.BIT_ARRAY_ID_ALT3,
                      _DSBECommand.BitArrayAlternate3,
                      _DSBECommand.BitArraySize);

                    // The status array goes into its own buffer and is passed to the monitor as a
                    // separate argument.
                    _StatusOutputStatesData.SetArrayData(
                      _DSBECommand.BitArrayStatus,
                      _DSBECommand.BitArraySize);

                    if (_FunctionalMonitor != null)
                    {
                        _FunctionalMonitor.UpdateMonitor(
                          _DSBECommand.InstanceTime,
                          _DSBECommand.ControlMode,
                          _BitArrayData,
                          _StatusOutputStatesData);
                    }

                    // Sends the rotating read chosen by the last completion. Each Start* method
                    // sets _State, so the next reply is routed to the matching case.
                    switch (_AlternatingState)
                    {
                        case AlternatingStateType.GET_LOCKOUT_LOG_INFORMATION:
                            StartReadingLockoutLogInformation();
                            break;

                        case AlternatingStateType.GET_LOCKOUT_LOG_FIRST_ENTRY:
                            StartReadingLockoutLogEntries();
                            break;

                        case AlternatingStateType.GET_LOCKOUT_LOG_NEXT_ENTRY:
                            ContinueReadingLockoutLogEntries();
                            break;

                        case AlternatingStateType.GET_TERMINAL_STATES:
                            StartReadingTerminalStates();
                            break;

                        case AlternatingStateType.GET_ISD_CHANNEL:
                            StartReadingIsdChannels();
                            break;

                        case AlternatingStateType.GET_ISD_CHANNELS_UPPER:
                            StartReadingIsdChannelsUpper();
                            break;

                        case AlternatingStateType.GET_ISD_CHAIN_INFO:
                            StartReadingIsdChainInfo();
                            break;

                        case AlternatingStateType.GET_ISD_DEVICE:
                            StartReadingIsdDevice();
                            break;
                    }

                    break;

                // Reached only if _State holds a value outside the declared StateType members,
                // since every member has a case above.
                default:
                    StopService(ServiceCompletionType.FAILED_SERVICE_INTERNAL_STATE, ResultCode.ATTEMPT_TO_RETRIEVE_INVALID_DATA_TYPE);
                    FireEvent_ServiceFinished();

                    break;
            }

            return;
        }

        #endregion

        /// <summary>
        /// Selects the ISD read ratio and update rate for the given connection medium.
        /// </summary>
        /// <param name="type"></param>
        private void SetLiveMonitorConnectionMedium(ConnectionMediumType type)
        {
            // For example, USB gives a 5 ms interval with ISD read every 51st terminal pass, and
            // TCP gives 100 ms with ISD read every 6th pass.
            _ConnectionMedium = type;
            if(_ConnectionMedium == ConnectionMediumType.USB)
            {
                _isdRatioSkip = 50; // Equal to 250msec, only exists for the ISD
                _LiveServiceUpdateRateMsec = LIVE_MONITOR_SERVICE_FAST_UPDATE_RATE_MSEC;
            }
            else
            {
                _isdRatioSkip = 5;
                _LiveServiceUpdateRateMsec = LIVE_MONITOR_SERVICE_SLOW_UPDATE_RATE_MSEC;
            }
            _UpdateIntervalTimer.Interval = _LiveServiceUpdateRateMsec;
        }

        /// <summary>
        /// Set on each StartService and used only to choose the rates above.
        /// </summary>
        private ConnectionMediumType _ConnectionMedium;

        #region COntrol Surface
        /// <summary>
        /// Resets the error tolerance and applies the medium's rates before the base start. It then
        /// sends the first lockout log read directly, so the cycle starts without waiting for a
        /// timer tick.
        /// </summary>
        public override ResultCode StartService(Client clientInstance)
        {
            this._numError = 0u;
            this._numGoodPostError = 0u;
            // This overwrites any interval set earlier through UpdateIntervalMsec.
            this.SetLiveMonitorConnectionMedium(clientInstance.Type == ClientType.TCP ? ConnectionMediumType.NETWORK : ConnectionMediumType.USB);
            ResultCode resultCode = base.StartService(clientInstance);
            if (resultCode != ResultCode.SUCCESS)
            {
                return resultCode;
            }
            resultCode = StartReadingLockoutLogInformation();

            return resultCode;
        }

        /// <summary>
        /// Disabling the timer first means a tick already scheduled does not send commands after
        /// the base stop; a tick that slips through still checks IsServiceRunning.
        /// </summary>
        public override void StopService(ServiceCompletionType completionType, ResultCode resultCode = ResultCode.SUCCESS, CommandBase command = null)
        {
            _UpdateIntervalTimer.Enabled = false;

            base.StopService(completionType, resultCode, command);
        }

        /// <summary>
        /// Can be set or cleared while running; each report checks for null at the point of use.
        /// </summary>
        public FunctionalMonitor FunctionalMonitor
        {
            set { _FunctionalMonitor = value; }
            get { return _FunctionalMonitor; }
        }

        /// <summary>
        /// Writes the timer interval directly. System.Timers.Timer rejects 0 with an
        /// ArgumentException, and the getter converts the double interval to uint.
        /// </summary>
        public uint UpdateIntervalMsec
        {
            set { _UpdateIntervalTimer.Interval = value; }
            get { return Convert.ToUInt32(_UpdateIntervalTimer.Interval); }
        }
        #endregion



        #region ISD
        /// <summary>
        /// Values 0 to 7 are stored and pushed into the RISI command at once; 8 or higher are
        /// ignored without error.
        /// </summary>
        public uint IsdChannelIndex
        {
            get { return (_IsdChannelIndex); }
            set
            {
                if ((value >= 0) && (value < 8))
                {
                    _IsdChannelIndex = value;

                    if (_RISICommand != null)
                    {
                        _RISICommand.Channel = _IsdChannelIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Values 0 to 31 are stored as the RISI device offset; 32 or higher are ignored without
        /// error.
        /// </summary>
        public uint IsdDeviceIndex
        {
            get { return (_IsdDeviceIndex); }
            set
            {
                if ((value >= 0) && (value < 32))
                {
                    _IsdDeviceIndex = value;

                    if (_RISICommand != null)
                    {
                        _RISICommand.DeviceOffset = _IsdDeviceIndex;
                    }
                }
            }
        }

        public bool HasIsd
        {
            set { this._HasIsd = value; }
        }

        /// <summary>
        /// 0 means none, and 1 to 4 select which RISD command is read. Values above 4 still open
        /// the ISD branch, but StartReadingIsdChannels sends nothing for them.
        /// </summary>
        public int IsdChannelRequired
        {
            set { this._RequiredIsdChannel = value; }
        }
        #endregion

        /// <summary>
        /// A request with Index &gt;= 0 is served once, on the next ISD pass after the channel
        /// reads, and is then reset to CHAIN_DEFAULT.
        /// </summary>
        public LiveChain ChainRequest
        {
            get
            {
                return this._ChainRequest;
            }
            set
            {
                this._ChainRequest = value;
            }
        }

        #region ISD

        /// <summary>
        /// Written only through the range-checked properties, so they stay within 0–7 and 0–31.
        /// </summary>
        private uint _IsdChannelIndex;
        private uint _IsdDeviceIndex;
        private bool _HasIsd;
        private int _RequiredIsdChannel;
        #endregion

        #region XM32

        private IsdChainInfo _IsdChainInfo;

        private IsdDeviceInfo _IsdDeviceInfo;

        /// <summary>
        /// Placeholder value until StartService sets 50 or 5 for the medium.
        /// </summary>
        private int _isdRatioSkip = 15;

        /// <summary>
        /// Starts with no chain request pending.
        /// </summary>
        private LiveChain _ChainRequest = CHAIN_DEFAULT;
        #endregion
        // End XM32
    }

    /// <summary>
    /// Read-only pair describing a chain request: Index selects the channel, and Cmd selects RISO
    /// (4 or below) or RISC (above 4).
    /// </summary>
    public class LiveChain
    {
        private int index;
        private int cmd;

        public LiveChain(int index, int cmd)
        {
            this.index = index;
            this.cmd = cmd;
        }

        public int Index
        {
            get
            {
                return this.index;
            }
        }

        public int Cmd
        {
            get
            {
                return this.cmd;
            }
        }
    };
}
