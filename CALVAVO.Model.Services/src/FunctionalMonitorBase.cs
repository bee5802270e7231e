/*
 * Turns periodic controller samples for one project into UI events and a recorded history. The
 * bit-array UpdateMonitor compares each new set of per-element bit planes and status-output bits
 * with cached copies of the previous sample. From that comparison it derives element operating
 * states, connection edge events and safety-output terminal states, and it walks each safety
 * output's contributors to refresh that output's tracker. While logging is active it also appends
 * every changed sample to timestamped logs. Separate overloads debounce per-module terminal bits
 * and detect changed lockout log records, and the Isd methods pass their arguments straight to
 * events. The logs are later rendered as a plain-text trace or an XML capture, and both renderers
 * need logging switched off and at least one recorded sample.
 */
namespace CALVAVO.Model.Services
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using CALVAVO.GaldeNo;
    using CALVAVO.Common.Collections;
    using CALVAVO.Device;
    using CALVAVO.Model.Element;
    using CALVAVO.Model.FunctionBlock;
    using CALVAVO.Model.Functional;
    using CALVAVO.Model.LogicBlock;
    using CALVAVO.Model.NonSafetyInput;
    using CALVAVO.Model.Property;
    using CALVAVO.Model.SafetyInput;
    using CALVAVO.Model.Terminals;
    using Base = CALVAVO.Model.Element.Base;
    using Block = CALVAVO.Model.Element.Block;
    using EnablingDevice = CALVAVO.Model.FunctionBlock.EnablingDevice;
    using Input = CALVAVO.Model.Element.Input;

    /// <summary>
    /// Implements IFunctionalMonitor for one Project. Subclasses can override the bit-array
    /// UpdateMonitor and CreateDebounceTerminal, and they can reuse the protected state fields, the
    /// bit helpers and the FireEvent helpers. Callers feed it samples through the UpdateMonitor
    /// overloads and react through the events below.
    /// </summary>
    public class FunctionalMonitorBase : IFunctionalMonitor
    {
        /// <summary>
        /// Raised for each connection point that has an edge on any of its six bit planes in a
        /// sample, and for each status output edge. It carries the derived operating state and the
        /// current level of every plane, so a steady sample raises nothing.
        /// </summary>
        public event EventHandler<StateChangedElementEventArgs> StateChangedElement;

        /// <summary>
        /// Raised with a list of connections and ON or OFF. This happens when the bit that feeds
        /// those connections has an edge, when the owning point is judged FAULT, or when a finished
        /// latch on a steady-off control bit is reset.
        /// </summary>
        public event EventHandler<StateChangedConnectionsEventArgs> StateChangedConnections;

        /// <summary>
        /// Raised only when the mode passed to UpdateMonitor differs from _ControlMode, which
        /// starts at UNKNOWN. The first sample therefore raises it for any reported mode other than
        /// UNKNOWN.
        /// </summary>
        public event EventHandler<StateChangedControlModeEventArgs> StateChangedControlMode;

        /// <summary>
        /// Raised at most once per UP_TIME_UPDATE_INTERVAL_MSEC of controller time, measured from
        /// the controller time of the previous report.
        /// </summary>
        public event EventHandler<StateChangedUpTimeEventArgs> StateChangedUpTime;

        /// <summary>
        /// Raised by the lockout-record UpdateMonitor on its first call and afterwards only when
        /// the records differ from the stored copy.
        /// </summary>
        public event EventHandler<StateChangedLockoutLogRecordsEventArgs> StateChangedLockoutLogRecords;

        /// <summary>
        /// Raised with per-terminal states from three places: the first pass and the debounced
        /// changes of module terminals, injected safety output states, and injected status output
        /// states.
        /// </summary>
        public event EventHandler<StateChangedTerminalsEventArgs> StateChangedTerminals;

        /// <summary>
        /// Raised through FireEvent_StateChangedTimer, which wraps the element, the time and the
        /// timer type in a new ElementTimer.
        /// </summary>
        public event EventHandler<StateChangedTimerEventArgs> StateChangedTimer;

        /// <summary>
        /// Relays a whole array of Isd channel infos exactly as it is passed to
        /// UpdateMonitorIsdChannels.
        /// </summary>
        public event EventHandler<StateChangedIsdChannelsEventArgs> StateChangedIsdChannels;

        /// <summary>
        /// Relays the device info passed to UpdateMonitorIsdDeviceInfo.
        /// </summary>
        public event EventHandler<StateChangedIsdDeviceEventArgs> StateChangedIsdDevice;

        /// <summary>
        /// Relays the channel array together with the received channel number given to
        /// UpdateMonitorIsdChannels4.
        /// </summary>
        public event EventHandler<StateChangedIsdChannels4EventArgs> StateChangedIsdChannels4;

        /// <summary>
        /// Relays the chain info passed to UpdateMonitorIsdChainInfo. None of the Isd events keep
        /// any state in this class.
        /// </summary>
        public event EventHandler<StateChangedIsdChainInfoEventArgs> StateChangedIsdChainInfo;

        #region Static Fields and Constants

        /// <summary>
        /// The maximum entries in the log
        /// </summary>
        public static readonly int MAXIMUM_LOG_ENTRIES = 1000000;

        /// <summary>
        /// The interval at which we signal the UI what the time
        /// is in milliseconds
        /// </summary>
        /// <remarks>
        /// The doc says this should be accurate to atleast 1/10th of a second
        /// </remarks>
        public static readonly ulong UP_TIME_UPDATE_INTERVAL_MSEC = 250;

        #endregion

        #region Member Fields/Delegates/Events
        /// <summary>
        /// The project that we're bound to
        /// </summary>
        protected readonly Project _Project;

        /// <summary>
        /// Can be used to cache the bit array so we can do a compare
        /// against.   True indicates acitve state.
        /// </summary>
        protected readonly BitArrayData _CachedBitArrayData = new BitArrayData();

        /// <summary>
        /// Can be used to cache the status output bit array so we can do a compare
        /// against.   True indicates acitve state.
        /// </summary>
        protected readonly BitArray _CachedStatusOutputsData = new BitArray(CALVAVO.GaldeNo.CommandDSBEBase.BIT_ARRAY_SIZE);

        /// <summary>
        /// The real-time elapsed time value (in milliseconds) that the controller stopped
        /// being in a FAULT state - and was able to go to RUN mode.
        /// </summary>
        /// <remarks>
        /// Used to determine the difference of time between when we get a TIME RESPONSE
        /// message from the controller and how many msec were elapsed (down the road such as for DUR timers)
        /// </remarks>
        protected ulong _ControllerElapsedMsec;

        /// <summary>
        /// This caches the value of the BitIndexCalculator object in our Project object.
        /// </summary>
        protected readonly List<ConnectionPoint> _ConnectionPoints = new List<ConnectionPoint>();

        /// <summary>
        /// Holds the last lockout record list that was reported. The lockout UpdateMonitor compares
        /// incoming records with it by position, and it clears and refills this list every time it
        /// raises the event.
        /// </summary>
        private readonly List<FaultLogRecord> _LockoutLogRecords = new List<FaultLogRecord>();

        private IsdChannelInfo[] _ChannelInfos = new IsdChannelInfo[4];

        private IsdDeviceInfo _IsdDeviceInfo;

        /// <summary>
        /// The last known safety controller control mode
        /// </summary>
        protected ControlModeType _ControlMode = ControlModeType.UNKNOWN;

        /// <summary>
        /// Holds one tracker per safety output, in project order, built by the constructor. Each
        /// tracker keeps the output's bit index, its output state, and the states of the inputs
        /// that feed it. The bit-array UpdateMonitor rebuilds these states on every sample while
        /// the tracker is enabled.
        /// </summary>
        protected readonly BulkObservableCollection<SafetyOutputTracker> _SafetyOutputTrackers = new BulkObservableCollection<SafetyOutputTracker>();

        /// <summary>
        /// The log start date and time of day
        /// </summary>
        protected DateTime _LogStartDateTime = DateTime.Now;

        /// <summary>
        /// The log end date and time of day
        /// </summary>
        protected DateTime _LogEndDateTime = DateTime.Now;

        /// <summary>
        /// The timestamps of the log events
        /// </summary>
        protected readonly List<ulong> _BitArrayTimeStamps = new List<ulong>();

        /// <summary>
        /// The log entries - this is just a list of changes of the bitarray
        /// </summary>
        protected readonly List<BitArrayData> _BitArrayDataLog = new List<BitArrayData>();

        /// <summary>
        /// Same as previous log arrays above but for status output data
        /// </summary>
        protected readonly List<BitArray> _StatusOutputsDataLog = new List<BitArray>();

        /// <summary>
        /// Terminal debounce logic
        /// </summary>
        private readonly List<DebouncedTerminal[]> _ModuleDebouncedTerminals = new List<DebouncedTerminal[]>();

        /// <summary>
        /// Controller lockout log state time stamps
        /// </summary>
        protected readonly List<ulong> _LockoutStatesTimeStamps = new List<ulong>();

        /// <summary>
        /// Controller lockout log state values (true means lockout)
        /// </summary>
        protected readonly List<bool> _LockoutStatesLog = new List<bool>();

        /// <summary>
        /// Indicates that we should force an update of status output states the next time
        /// around
        /// </summary>
        protected bool _ForceUpdateStatusOutputs = true;

        /// <summary>
        /// Starts false, so the first lockout update always raises the event even when the list is
        /// empty or matches the stored copy. It is set only inside
        /// FireEvent_StateChangedLockoutLogRecords.
        /// </summary>
        private bool _LockoutLogsEventFired = false;

        /// <summary>
        /// Indicates that we need to force an update of terminal states the next time around
        /// </summary>
        private HashSet<Module> _ForceInitialTerminalsUpdateDone = new HashSet<Module>();

        /// <summary>
        /// Indicates that we need to force an update of safety output terminal states the next time around
        /// </summary>
        protected bool _ForceInitialSafetyOutputTerminalsUpdate = true;
        #endregion

        #region Construction
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="project"></param>
        public FunctionalMonitorBase(Project project)
        {
            // These two scratch lists are cleared and refilled for every safety output, and the
            // same listInputTracker instance is passed to each new SafetyOutputTracker.
            List<InputContributor> inputContributors = new List<InputContributor>();             
            List<InputTracker> listInputTracker = new List<InputTracker>();

            // Checked before any use of project, because everything below reads its bit indexes,
            // functional connections, safety outputs and modules.
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            // Every later method reads bit indexes, status outputs, modules and names through this
            // reference, so the monitor stays bound to this project for its lifetime.
            _Project = project;

            #region Create ConnectionPoints for all elements that are either safety outputs or control connection outputs
            // Builds one ConnectionPoint per bit-indexed entry, in the project's bit index order.
            // Each point exposes its element, its bit index and the connections fed by the control
            // bit and by alternates 1 to 3. The bit-array UpdateMonitor walks this list on every
            // sample.
            foreach (BitIndexedEntry bie in project.BitIndexes.BitIndexedEntries)
            {
                _ConnectionPoints.Add(new ConnectionPoint(bie, project.FunctionalConnections));
            }
            #endregion

            #region Create SafetyOutputTrackers for all safety outputs in the project
            foreach (SafetyOutput so in project.SafetyOutputs)
            {
                // This index locates the output's position in every bit plane of later
                // BitArrayData samples. The tracker keeps it so the output's own bits can be read
                // without a fresh lookup.
                int bitIndex = _Project.BitIndexes.GetBitIndexViaElement(so);
                // The initial state comes from whether the primary input node meets its minimum
                // connection requirements in the design, not from any controller data.
                bool safetyOutputCurrentState = so.Properties.InputNodePrimary.MeetsMinimumConnectionRequirements();

                inputContributors.Clear();
                listInputTracker.Clear();

                
                // Fills inputContributors with the elements found by tracing back from this safety
                // output. The two boolean flags are passed as they stand.
                _Project.ReverseDetectedConnectedInputs(so, ref inputContributors, false, true);

                foreach (InputContributor inputContributor in inputContributors)
                {
                    // Every contributor starts in INPUT_STOP. The first bit-array sample replaces
                    // this state through the recursion in UpdateMonitor.
                    listInputTracker.Add(new InputTracker(inputContributor.Element,TrackerStateType.INPUT_STOP));
                }

                // The tracker gets the bit index and initial state computed above plus the freshly
                // filled input tracker list. It is appended to _SafetyOutputTrackers, so trackers
                // keep the order of project.SafetyOutputs.
                _SafetyOutputTrackers.Add(new SafetyOutputTracker(so, bitIndex, safetyOutputCurrentState, listInputTracker));
            }
            #endregion

            #region  Create debounce logic if required
            // Adds one debounce array per module, in the same order as project.Modules. This lets
            // the terminal UpdateMonitor index both lists with one value.
            foreach (Module module in project.Modules)
            {
                int terminalCount = 0;
                DebouncedTerminal[] debouncedTerminals = null;

                foreach (CALVAVO.Model.Terminals.Block block in module.Terminals.TerminalBlocks)
                {
                    // Each terminal block adds Rows times Columns slots. For example, blocks of
                    // 2x4 and 1x6 give an array of 14. The slots stay null until the module's
                    // first terminal update fills the input ones.
                    terminalCount += (block.Rows * block.Columns);
                }

                debouncedTerminals = new DebouncedTerminal[terminalCount];
                _ModuleDebouncedTerminals.Add(debouncedTerminals);
            }
            #endregion
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Used to inject terminals states as the module doesn't always send element isolation messages
        /// to report when safety outputs turn on or off
        /// </summary>
        /// <param name="safetyOutput"></param>
        /// <param name="newStateType"></param>
        protected void InjectSafetyOutputTerminalStateChange(SafetyOutput safetyOutput, TrackerStateType newStateType)
        {
            // Only solid-state safety outputs add terminal entries. For any other output type the
            // terminal event is still raised, but with an empty list.
            List<TerminalState> terminalStates = new List<TerminalState>();

            if (safetyOutput is SolidStateSafetyOutput)
            {
                foreach (Terminal terminal in safetyOutput.Properties.Circuit.TerminalsValue)
                {                    
                    terminalStates.Add(new TerminalState(terminal, newStateType));
                }
            }

            // The owning module's slot number is used as the event's module index. This differs
            // from the list index used by the terminal debounce path.
            FireEvent_StateChangedTerminals(safetyOutput.Properties.Module.Value, safetyOutput.Properties.Module.Value.SlotNumber, terminalStates);
        }

        /// <summary>
        /// Injects the terminal state of a status output -- do not use for safety outputs
        /// </summary>
        /// <param name="statusOutput"></param>
        /// <param name="statusOutputPhyState"></param>
        protected void InjectStatusOutputTerminalStateChange(StatusOutput statusOutput, bool statusOutputPhyState)
        {
            List<TerminalState> terminalStates = null;

            // Defaults to INACTIVE, and a true physical state switches it to ACTIVE.
            TrackerStateType terminalNewState = TrackerStateType.INPUT_INACTIVE;

            terminalStates = new List<TerminalState>();                    

            if (statusOutputPhyState)
            {
                terminalNewState = TrackerStateType.INPUT_ACTIVE;
            }
            
            // Only the first terminal of the status output's circuit is reported, so the circuit
            // needs at least one terminal.
            terminalStates.Add(new TerminalState(statusOutput.Properties.Circuit.TerminalsValue[0], terminalNewState));
            FireEvent_StateChangedTerminals(statusOutput.Properties.Module.Value, statusOutput.Properties.Module.Value.SlotNumber, terminalStates);

            terminalStates = null;
        }

        /// <summary>
        /// This recursively looks back at the path of inputs that make up
        /// the safety target - this will magically, run, stop and decipher
        /// latches, override, and output states of all of the inputs and storing
        /// them in the SafetyOutput tracker
        /// </summary>
        /// <param name="newBitArrayData"></param>
        /// <param name="safetyOutputTracker"></param>
        /// <param name="contributor"></param>
        protected void RecurseSafetyOutputContributors(
            BitArrayData newBitArrayData, 
            SafetyOutputTracker safetyOutputTracker, 
            Base contributor)
        {
            // The fault plane is read from ALTERNATE0 here and throughout this class. The
            // Fault/Alternate#0 labels in the XML trace follow the same mapping.
            int bitArrayID_control = BitArrayData.BIT_ARRAY_ID_CONTROL;
            int bitArrayID_live = BitArrayData.BIT_ARRAY_ID_LIVE;
            int bitArrayID_alternate1 = BitArrayData.BIT_ARRAY_ID_ALTERNATE1;
            int bitArrayID_alternate2 = BitArrayData.BIT_ARRAY_ID_ALTERNATE2;
            int bitArrayID_fault = BitArrayData.BIT_ARRAY_ID_ALTERNATE0;

            bool bitStateControl = false;
            bool bitStateLive = false;
            bool bitStateAlternate1 = false;
            bool bitStateAlternate2 = false;
            bool bitStateFault = false;

            Base destOverride = null;

            // All five planes are read at the contributor's own bit index from the new sample,
            // never from the cache. The result reflects only the current levels, with no edge
            // detection.
            int bitIndex = _Project.BitIndexes.GetBitIndexViaElement(contributor);

            bitStateControl = newBitArrayData.GetBitState(bitArrayID_control, bitIndex);
            bitStateLive = newBitArrayData.GetBitState(bitArrayID_live, bitIndex);
            bitStateFault = newBitArrayData.GetBitState(bitArrayID_fault, bitIndex);
            bitStateAlternate1 = newBitArrayData.GetBitState(bitArrayID_alternate1, bitIndex);
            bitStateAlternate2 = newBitArrayData.GetBitState(bitArrayID_alternate2, bitIndex);

            #region Determine input contributor states
            // Inputs are leaves: their pending state is set and the method returns, so nothing
            // wired behind an input is visited.
            if (contributor is Input)
            {
                if (bitStateControl)
                {
                    #region Element is on
                    // A muting sensor pair counts as RUN only when control and alternate1 are both
                    // on. With control on and alternate1 off it gets STOP, like an input that is
                    // off.
                    if (contributor is MutingSensorPair)
                    {
                        if (bitStateAlternate1)
                        {
                            safetyOutputTracker.SetInputPendingState(contributor, TrackerStateType.INPUT_RUN);
                        }
                        else
                        {
                            safetyOutputTracker.SetInputPendingState(contributor, TrackerStateType.INPUT_STOP);
                        }
                    }
                    else
                    {
                        safetyOutputTracker.SetInputPendingState(contributor, TrackerStateType.INPUT_RUN);
                    }
                    #endregion
                }
                else
                {
                    #region Element is off
                    // With control off, the fault plane chooses between FAULT and STOP. For
                    // example, control 0 and fault 1 give FAULT, while control 0 and fault 0 give
                    // STOP.
                    if (bitStateFault)
                    {
                        safetyOutputTracker.SetInputPendingState(contributor, TrackerStateType.FAULT);
                    }
                    else
                    {
                        safetyOutputTracker.SetInputPendingState(contributor, TrackerStateType.INPUT_STOP); 
                    }
                    #endregion
                }

                return;
            }
            #endregion

            #region Determine Safety Outputs as contributors
            else if (contributor is SafetyOutput)
            {
                // A safety output that feeds this tracker is classed with the same precedence as
                // the tracker's own output state in UpdateMonitor: fault first, then the two delay
                // patterns, then plain on or off. The method returns afterwards, so recursion
                // stops at the nested output.
                if (bitStateFault)
                {
                    safetyOutputTracker.SetInputPendingState(contributor, TrackerStateType.FAULT);
                }
                else if (bitStateControl && ! bitStateLive &&  bitStateAlternate1) 
                {
                    // Control 1, live 0, alternate1 1 is read as an off-delay in progress. The
                    // mirrored pattern in the next branch (control 0, live 1, alternate1 1) is
                    // read as an on-delay.
                    safetyOutputTracker.SetInputPendingState(contributor, TrackerStateType.SAFETY_OUTPUT_OFF_DELAY_PENDING);
                }
                else if (!bitStateControl && bitStateLive &&  bitStateAlternate1) 
                {
                    safetyOutputTracker.SetInputPendingState(contributor, TrackerStateType.SAFETY_OUTPUT_ON_DELAY_PENDING);
                }
                else
                {
                    if (bitStateControl)
                    {
                        #region Element is on
                        safetyOutputTracker.SetInputPendingState(contributor, TrackerStateType.SAFETY_OUTPUT_ON);
                        #endregion
                    }
                    else
                    {
                        #region Element is off
                        safetyOutputTracker.SetInputPendingState(contributor, TrackerStateType.SAFETY_OUTPUT_OFF);
                        #endregion
                    }
                }

                return;
            }
            #endregion

            #region Determine Block contributors
            // Block contributors never set a pending state for themselves. At most they override
            // the state of an element wired to one of their inputs, and flip-flops, enabling
            // devices and press controls override nothing. Every block then falls through to the
            // recursion at the end, so its own inputs are still walked.
            if (contributor is LatchReset)
            {
                #region LEE or LR found - check for latch reset action

                // Control off with live on is taken as a latch waiting for reset. The element on
                // the latch reset input is marked READY, and so is the element on the reset enable
                // input when that input is wired. The latch reset input is indexed at source 0
                // without a count check, so it must have a source.
                if (! bitStateControl && bitStateLive)
                {
                    //Move to element connected to latch
                    destOverride = ((LatchReset)contributor).Properties.InputNodeLatchReset.ConnectedSources[0].Node.Owner.Parent;
                    safetyOutputTracker.SetInputOverrideState(destOverride, TrackerStateType.INPUT_READY);
                    if (((LatchReset)contributor).Properties.InputNodeResetEnable.ConnectedSourcesCount > 0)
                    {
                        destOverride = ((LatchReset)contributor).Properties.InputNodeResetEnable.ConnectedSources[0].Node.Owner.Parent;
                        safetyOutputTracker.SetInputOverrideState(destOverride, TrackerStateType.INPUT_READY);
                    }
                }
                #endregion
            }
            else if (contributor is RSFlipFlop || contributor is SRFlipFlop)
            {
            }
            else if (contributor is Bypass)
            {
                #region Bypass found - check for bypass action
                // Control and alternate1 both on marks the element on the bypass block's primary
                // input as BYPASSED. That input is indexed at source 0, so it must have a source.
                if (bitStateControl && bitStateAlternate1)
                {
                    destOverride = ((Bypass)contributor).Properties.InputNodePrimary.ConnectedSources[0].Node.Owner.Parent;
                    safetyOutputTracker.SetInputOverrideState(destOverride, TrackerStateType.INPUT_BYPASSED);
                }
                #endregion
            }
            else if (contributor is EnablingDevice)
            {
                //handling for  EDs impossible!  ED is not seen as "LIVE" in any way until
                //the desired handset buttons have been depressed.  We'll need to "see"
                //how much time was left in the ED timer and use that if we want
                //to move the pointers - and it's not even worth it!
            }
            else if (contributor is Muting)
            {
                #region Muting found - check for muting action or bypass

                // Control with alternate2 marks the primary-input element as MUTED. The primary
                // input must have at least one source.
                if (bitStateControl && bitStateAlternate2)
                {
                    destOverride = ((Muting)contributor).Properties.InputNodePrimary.ConnectedSources[0].Node.Owner.Parent;
                    safetyOutputTracker.SetInputOverrideState(destOverride, TrackerStateType.INPUT_MUTED);
                }

                // When a bypass input is wired, control with the fault plane set is read as a
                // bypass of the primary-input element. This check runs after the muting check, so
                // when both match, BYPASSED is the later override for that element.
                if (((Muting)contributor).Properties.InputNodeBypass.ConnectedSourcesCount > 0)
                {
                    if (bitStateControl && bitStateFault)
                    {
                        destOverride = ((Muting)contributor).Properties.InputNodePrimary.ConnectedSources[0].Node.Owner.Parent;
                        safetyOutputTracker.SetInputOverrideState(destOverride, TrackerStateType.INPUT_BYPASSED);
                    }
                }
                #endregion
            }
            else if (contributor is MutingTHC)
            {
                #region MutingTHC found - check for muting action or bypass
                // With control on, alternate2 on and mute pair 1 wired, every element on the THC
                // input is marked MUTED. With control off, live or alternate1 marks the same
                // elements CYCLE instead.
                if (bitStateControl)
                {
                    if (bitStateAlternate2)
                    {
                        if (((MutingTHC)contributor).Properties.InputNodeMutePair1.ConnectedSourcesCount > 0)
                        {
                            foreach (InputNode.Source source in ((MutingTHC)contributor).Properties.InputNodeTHC.ConnectedSources)
                            {
                                destOverride = source.Node.Owner.Parent;
                                safetyOutputTracker.SetInputOverrideState(destOverride, TrackerStateType.INPUT_MUTED);
                            }
                        }
                    }
                }
                else
                {
                    if (bitStateLive || bitStateAlternate1)
                    {
                        foreach (InputNode.Source source in ((MutingTHC)contributor).Properties.InputNodeTHC.ConnectedSources)
                        {
                            destOverride = source.Node.Owner.Parent;
                            safetyOutputTracker.SetInputOverrideState(destOverride, TrackerStateType.INPUT_CYCLE);
                        }
                    }

                }
                #endregion                    
            }
            else if (contributor is PressControl)
            {
                //Not applicable for SafetyOutput
            }
            #endregion

            #region Recurse down the connections
            // Depth-first walk over every source of every input node. An element reachable through
            // several paths is evaluated once per path, and a branch ends only at an input, at a
            // safety output, or at nodes with no sources.
            foreach(InputNode inputNode in contributor.Properties.InputNodes)
            {
                foreach(InputNode.Source source  in inputNode.ConnectedSources)
                {
                    this.RecurseSafetyOutputContributors(
                        newBitArrayData, 
                        safetyOutputTracker, 
                        source.Node.Owner.Parent);
                }
            }
            #endregion
        }
        #endregion

        #region IMonitor Members
        /// <summary>
        /// Processes one controller sample in a fixed order: logging start, uptime, control mode,
        /// edge analysis per connection point, safety output trackers, status outputs, log capture,
        /// and finally the cache update. Every ComputeNewBitState and DoesMatch call in this method
        /// compares against the previous sample, which is why the cache copy must stay last.
        /// </summary>
        public virtual void UpdateMonitor(
            ulong controllerElapsedMsec,
            ControlModeType controlMode, 
            BitArrayData newBitArrayData,
            BitArray newStatusOutputsData)
        {
            BitTransitionType controlBitTransitionType;
            BitTransitionType liveBitTransitionType;
            BitTransitionType fault;
            BitTransitionType alternate3BitTransitionType;
            BitTransitionType alternate1BitTransitionType;
            BitTransitionType alternate2BitTransitionType;
            OperatingStateType newState;
            Base destOverride = null;
            bool safetyOutputBitStateControl = false;
            bool safetyOutputBitStateLive = false;
            bool safetyOutputBitStateAlternate1 = false;
            int oldestSampleIndex = 0;
            bool terminalStateEventInjected = false;
            BitTransitionType statusOutputTransitionType;

            if (newBitArrayData == null)
            {
                throw new ArgumentNullException("bitArray");
            }

            if (newStatusOutputsData == null)
            {
                throw new ArgumentNullException("statusOutputsBitArray");
            }
            

            #region Manage time of gathering data
            // On the first sample after logging is requested, this stamps the wall-clock start,
            // marks logging active, and seeds the lockout trace with the current mode when that
            // trace is empty. Later samples only move the wall-clock end time.
            if (_LogTimingData)
            {
                if (!_LogTimingDataActive)
                {
                    _LogStartDateTime = DateTime.Now;
                    _LogTimingDataActive = true;

                    if (_LockoutStatesTimeStamps.Count <= 0)
                    {
                        _LockoutStatesTimeStamps.Add(controllerElapsedMsec);
                        _LockoutStatesLog.Add(controlMode == ControlModeType.SYSTEM_LOCKOUT);
                    }
                }

                _LogEndDateTime = DateTime.Now;
            }
            #endregion

            #region Manage SC uptime
            // Both values are unsigned. For example, a last report at 1000 and a sample at 1250
            // give 250, which fires, while 1200 gives 200, which does not. If the controller time
            // goes backwards, the difference wraps to a very large value and the event fires at
            // once.
            if ((controllerElapsedMsec - _PreviousElapsedMsec) >= UP_TIME_UPDATE_INTERVAL_MSEC)
            {
                FireEvent_StateChangedUpTime(controllerElapsedMsec);
                _PreviousElapsedMsec = controllerElapsedMsec;
            }

            //we need this so we can subtract connected safety response time
            //so we can fire off timer events on the edges
            _ControllerElapsedMsec = controllerElapsedMsec;
            #endregion

            #region Manage SC control mode
            // A mode change updates _ControlMode and raises the event whether or not logging is
            // active. The lockout log is only touched while logging is active.
            if (_ControlMode != controlMode)
            {
                if (_LogTimingDataActive)
                {
                    // While the lockout log is empty, a mode change is always recorded, as lockout
                    // or not, so the lockout trace has a starting level even if it is not a lockout
                    // edge.
                    if (_LockoutStatesTimeStamps.Count <= 0)
                    {
                        //establish or force initial event as the first event that comes in is always stored
                        _LockoutStatesTimeStamps.Add(controllerElapsedMsec);
                        _LockoutStatesLog.Add(controlMode == ControlModeType.SYSTEM_LOCKOUT);
                    }
                    else
                    {
                        // Once the lockout log has entries, only edges into or out of
                        // SYSTEM_LOCKOUT are recorded. A change between two non-lockout modes
                        // updates _ControlMode but adds nothing to the log.
                        if (_ControlMode == ControlModeType.SYSTEM_LOCKOUT && 
                            controlMode != ControlModeType.SYSTEM_LOCKOUT)
                        {
                            _LockoutStatesTimeStamps.Add(controllerElapsedMsec);
                            _LockoutStatesLog.Add(false);
                        }
                        else if (_ControlMode != ControlModeType.SYSTEM_LOCKOUT && 
                            controlMode == ControlModeType.SYSTEM_LOCKOUT)
                        {
                            _LockoutStatesTimeStamps.Add(controllerElapsedMsec);
                            _LockoutStatesLog.Add(true);
                        }

                        // Trims from the front so at most MAXIMUM_LOG_ENTRIES entries remain. For
                        // example, 1000003 entries give 3, and the same 3 are removed from both
                        // lists to keep timestamps and values aligned.
                        oldestSampleIndex = Convert.ToInt32(_LockoutStatesTimeStamps.Count - MAXIMUM_LOG_ENTRIES);

                        if (oldestSampleIndex > 0)
                        {
                            _LockoutStatesTimeStamps.RemoveRange(0, oldestSampleIndex);
                            _LockoutStatesLog.RemoveRange(0, oldestSampleIndex);
                        }
                    }
                }

                _ControlMode = controlMode;
                FireEvent_StateChangedControlMode(controlMode);
            }
            #endregion
                        
            #region Determine connection bit events
            // Each point is judged from six transitions between the cached sample and the new one
            // at the point's bit index. The results drive element events, connection events and
            // safety output terminal injection.
            foreach (ConnectionPoint connectionPoint in _ConnectionPoints)
            {
                #region Compute the control bit conversion state - on and off events
                // ComputeNewBitState returns SAME_ON, SAME_OFF, CHANGED_ON or CHANGED_OFF by
                // comparing the cached level with the new one. The helper methods below reduce
                // these values to level or edge tests.
                controlBitTransitionType = 
                    _CachedBitArrayData.ComputeNewBitState(
                        newBitArrayData,
                        BitArrayData.BIT_ARRAY_ID_CONTROL, 
                        connectionPoint.BitIndex);
                #endregion

                #region Compute the LIVE bit conversion state - on and off events
                liveBitTransitionType = 
                    _CachedBitArrayData.ComputeNewBitState(
                        newBitArrayData,
                        BitArrayData.BIT_ARRAY_ID_LIVE, 
                        connectionPoint.BitIndex);
                #endregion

                #region Compute the alternate0 bit conversion state - on and off events
                fault = 
                    _CachedBitArrayData.ComputeNewBitState(
                        newBitArrayData,
                        BitArrayData.BIT_ARRAY_ID_ALTERNATE0, 
                        connectionPoint.BitIndex);
                #endregion

                #region Compute the alternate1 bit conversion state - on and off events
                alternate1BitTransitionType = 
                    _CachedBitArrayData.ComputeNewBitState(
                        newBitArrayData,
                        BitArrayData.BIT_ARRAY_ID_ALTERNATE1, 
                        connectionPoint.BitIndex);
                #endregion

                #region Compute the alternate2 bit conversion state - on and off events
                alternate2BitTransitionType = 
                    _CachedBitArrayData.ComputeNewBitState(
                        newBitArrayData,
                        BitArrayData.BIT_ARRAY_ID_ALTERNATE2, 
                        connectionPoint.BitIndex);
                #endregion

                #region Compute the alternate3 bit conversion state - on and off events
                alternate3BitTransitionType = 
                    _CachedBitArrayData.ComputeNewBitState(
                        newBitArrayData,
                        BitArrayData.BIT_ARRAY_ID_ALTERNATE3, 
                        connectionPoint.BitIndex);
                #endregion

                #region Handle the odd case of the LR, once on (Control & Live) - should never have a bit off - if it does it indicates
                //          a threshold crossing in the data and we should ignore it the off bit (otherwise connections will flip flop)
                if (connectionPoint.Element is ManualReset && 
                    alternate2BitTransitionType != BitTransitionType.BIT_SAME_OFF)
                {
                    // For a ManualReset, any alternate2 level other than steady off is forced off
                    // in the incoming sample itself. Because of that, the cache copy and the log
                    // taken at the end of this call also hold it off, and the next comparison
                    // starts from off.
                    newBitArrayData.SetBitState(BitArrayData.BIT_ARRAY_ID_ALTERNATE2, 
                        connectionPoint.BitIndex, false);
                    alternate2BitTransitionType = BitTransitionType.BIT_SAME_OFF;
                }
                #endregion

                // Reset for every point so that the safety output block further down knows whether
                // an edge already produced a terminal event for this point.
                terminalStateEventInjected = false;

                #region Produce output events
                // Element and connection events are produced only when at least one of the six
                // planes has an edge. A sample whose planes are all steady for this point produces
                // none.
                if (BitChangedState(controlBitTransitionType) || 
                    BitChangedState(liveBitTransitionType) || 
                    BitChangedState(fault) || 
                    BitChangedState(alternate1BitTransitionType) || 
                    BitChangedState(alternate2BitTransitionType) || 
                    BitChangedState(alternate3BitTransitionType))
                {
                    // OFF is the default when none of the rules below match.
                    newState = OperatingStateType.OFF;

                    // Blocks other than press controls use only the control level to decide ON.
                    // Their other planes can still make them LIVE through ElementIsInLiveMode
                    // below.
                    if (connectionPoint.Element is Block)
                    {
                        #region Block states and analysis

                        // For a press control, control or any of alternates 1 to 3 gives ON, and
                        // the fault plane then overrides that to FAULT.
                        if (connectionPoint.Element is PressControl)
                        {
                            #region Element lookup is for PC - Both control and alternate3 are conditionals of being ON - since the alternate1 bit is used for muting and we don't want
                            //to kick the element into DIMmED mode
                            if (BitIsOnOrTurnedOn(controlBitTransitionType) || 
                                BitIsOnOrTurnedOn(alternate1BitTransitionType) ||
                                BitIsOnOrTurnedOn(alternate2BitTransitionType) ||
                                BitIsOnOrTurnedOn(alternate3BitTransitionType))
                            {
                                newState = OperatingStateType.ON;
                            }

                            if (BitIsOnOrTurnedOn(fault))
                            {
                                newState = OperatingStateType.FAULT;
                            }
                            #endregion
                        }
                        else
                        {
                            #region Element is a Block - look at the control bit exclusively - Both control and alternate3 are conditionals of being
                            //ON - since the alternate1 bit is used for muting and we don't want
                            //to kick the element into DIMmED mode
                            if (BitIsOnOrTurnedOn(controlBitTransitionType))
                            {
                                newState = OperatingStateType.ON;
                            }
                            #endregion
                        }

                        #endregion Block
                    }
                    else
                    {
                        #region Standard elemental analysis
                        // Non-block elements follow a priority chain: fault, then control, then
                        // alternate1, alternate2 and alternate3. Only the first plane that is on
                        // decides the state.
                        if (BitIsOnOrTurnedOn(fault))
                        {   
                            newState = OperatingStateType.FAULT;

                            //temp hack - inject terminal events as module doesn't support the Isolated Safety Output type for e-stops
                            if (connectionPoint.Element is SafetyOutput && fault == BitTransitionType.BIT_CHANGED_ON)
                            {
                                // A rising fault edge on a safety output drives its terminals
                                // inactive. The flag then keeps the catch-up injection further
                                // down from sending a second terminal event for this point in the
                                // same sample.
                                InjectSafetyOutputTerminalStateChange(
                                    connectionPoint.Element as SafetyOutput,
                                    TrackerStateType.INPUT_INACTIVE);
                                terminalStateEventInjected = true;
                            }
                        }
                        else if (BitIsOnOrTurnedOn(controlBitTransitionType))
                        {
                            // A muting sensor pair with control on but alternate1 off stays OFF.
                            if (connectionPoint.Element is MutingSensorPair)
                            {
                                #region Controller turned on - if the element is a pair, the the alternate1 bit has to also be on
                                if (BitIsOnOrTurnedOn(alternate1BitTransitionType))
                                {
                                    newState = OperatingStateType.ON;
                                }
                                #endregion
                            }
                            else
                            {
                                #region The element is an input or a safety output (or anything else? - i don't think so) - and control (and live) is on -- that's enough to indicate ON state
                                newState = OperatingStateType.ON;

                                //temp hack - inject terminal events as module doesn't support the Isolated Safety Output type for e-stops
                                if (connectionPoint.Element is SafetyOutput && controlBitTransitionType == BitTransitionType.BIT_CHANGED_ON)
                                {
                                    // Only a rising control edge drives the terminals active, so a
                                    // control bit that stays on does not inject again on later
                                    // samples.
                                    InjectSafetyOutputTerminalStateChange(
                                        connectionPoint.Element as SafetyOutput,
                                        TrackerStateType.INPUT_ACTIVE);
                                    terminalStateEventInjected = true;
                                }
                                #endregion
                            }
                        }
                        else if (BitIsOnOrTurnedOn(alternate1BitTransitionType))
                        {
                            if (connectionPoint.Element is MutingSensorPair)
                            {
                                #region Controller turned on - if the element is a pair, the the alternate1 bit has to also be on
                                if (BitIsOnOrTurnedOn(controlBitTransitionType))
                                {
                                    newState = OperatingStateType.ON;
                                }
                                #endregion
                            }
                            else if (connectionPoint.Element is SafetyOutput)
                            {
                                #region Determine ON/OFF state of a safety output
                                // Reached only while control is off. For a safety output,
                                // alternate1 alone counts as ON, and a rising alternate1 edge
                                // drives its terminals active.
                                newState = OperatingStateType.ON;

                                //temp hack - inject terminal events as module doesn't support the Isolated Safety Output type for e-stops
                                if (alternate1BitTransitionType == BitTransitionType.BIT_CHANGED_ON)
                                {
                                    InjectSafetyOutputTerminalStateChange(
                                        connectionPoint.Element as SafetyOutput,
                                        TrackerStateType.INPUT_ACTIVE);
                                    terminalStateEventInjected = true;
                                }
                                #endregion
                            }
                        }
                        else if (BitIsOnOrTurnedOn(alternate2BitTransitionType))
                        {
                            // Alternate2, and alternate3 in the next branch, make only safety
                            // outputs ON. Any other non-block element with only these planes on
                            // stays OFF.
                            if (connectionPoint.Element is SafetyOutput)
                            {
                                #region Determine ON/OFF state of a safety output
                                newState = OperatingStateType.ON;

                                //temp hack - inject terminal events as module doesn't support the Isolated Safety Output type for e-stops
                                if (alternate2BitTransitionType == BitTransitionType.BIT_CHANGED_ON)
                                {
                                    InjectSafetyOutputTerminalStateChange(
                                        connectionPoint.Element as SafetyOutput,
                                        TrackerStateType.INPUT_ACTIVE);
                                    terminalStateEventInjected = true;
                                }
                                #endregion
                            }
                        }
                        else if (BitIsOnOrTurnedOn(alternate3BitTransitionType))
                        {
                            // Reached only when fault, control, alternate1 and alternate2 are all
                            // off. A rising alternate3 edge on a safety output then injects active
                            // terminals, like the branches above.
                            if (connectionPoint.Element is SafetyOutput)
                            {
                                #region Determine ON/OFF state of a safety output
                                newState = OperatingStateType.ON;

                                //temp hack - inject terminal events as module doesn't support the Isolated Safety Output type for e-stops
                                if (alternate3BitTransitionType == BitTransitionType.BIT_CHANGED_ON)
                                {
                                    InjectSafetyOutputTerminalStateChange(
                                        connectionPoint.Element as SafetyOutput,
                                        TrackerStateType.INPUT_ACTIVE);
                                    terminalStateEventInjected = true;
                                }
                                #endregion
                            }
                        }
                        #endregion
                    }

                    #region LIVE analysis
                    // LIVE replaces whatever state was chosen above, including FAULT, whenever the
                    // element type's LIVE pattern matches.
                    if (ElementIsInLiveMode(connectionPoint.Element, 
                        controlBitTransitionType, 
                        liveBitTransitionType, 
                        fault, 
                        alternate1BitTransitionType,
                        alternate2BitTransitionType,
                        alternate3BitTransitionType))
                    {
                        newState = OperatingStateType.LIVE;
                    }
                    #endregion

                    #region STARTUP - this is a safety input and the control bit is off, but, live bit is on -- not sure when this will ever be true but whatever
                    // Applied only when nothing above set a state. An input with live on and
                    // control off therefore reports STARTUP rather than OFF.
                    if (newState == OperatingStateType.OFF && 
                        connectionPoint.Element is Input && 
                        BitIsOnOrTurnedOn(liveBitTransitionType) && 
                        BitIsOffOrTurnedOff(controlBitTransitionType))
                    {
                        newState = OperatingStateType.STARTUP;
                    }
                    #endregion

                    // The six flags give the current level of each plane, whether that level is
                    // steady or has just changed.
                    FireEvent_StateChangedElement(
                        connectionPoint.Element,
                        newState,
                        BitIsOnOrTurnedOn(controlBitTransitionType),
                        BitIsOnOrTurnedOn(liveBitTransitionType),
                        BitIsOnOrTurnedOn(fault),
                        BitIsOnOrTurnedOn(alternate1BitTransitionType),
                        BitIsOnOrTurnedOn(alternate2BitTransitionType),
                        BitIsOnOrTurnedOn(alternate3BitTransitionType));
                    

                    #region Effect connection edge events
                    // Connections fed by the control bit follow its edges. A rising edge also
                    // latches the point, and the latch state is checked again on this sample's
                    // fault path and on later steady-off samples.
                    if (connectionPoint.ConnectionsFromControlBit.Count > 0)
                    {
                        if (controlBitTransitionType == BitTransitionType.BIT_CHANGED_ON)
                        {
                            FireEvent_StateChangedConnections(
                                connectionPoint.ConnectionsFromControlBit, 
                                OperatingStateType.ON);
                            connectionPoint.Latch();
                        }
                        else if (controlBitTransitionType == BitTransitionType.BIT_CHANGED_OFF)
                        {
                            FireEvent_StateChangedConnections(
                                connectionPoint.ConnectionsFromControlBit, 
                                OperatingStateType.OFF);
                        }

                        // A FAULT result forces these connections OFF and resets an ACTIVE or
                        // FINISHED latch. The OFF event can follow an ON event raised just above
                        // in the same sample.
                        if (newState == OperatingStateType.FAULT)
                        {
                            if (connectionPoint.LatchState == ConnectionPoint.LatchStateType.ACTIVE ||
                                connectionPoint.LatchState == ConnectionPoint.LatchStateType.FINISHED)
                            {
                                connectionPoint.ResetLatch();
                            }
                            FireEvent_StateChangedConnections(
                                connectionPoint.ConnectionsFromControlBit, 
                                OperatingStateType.OFF);
                        }

                    }

                    // Connections fed by alternate bits follow only their own edges, with no latch
                    // or fault handling.
                    if (connectionPoint.ConnectionsFromAlternate1Bit.Count > 0)
                    {
                        if (alternate1BitTransitionType == BitTransitionType.BIT_CHANGED_ON)
                        {
                            FireEvent_StateChangedConnections(
                                connectionPoint.ConnectionsFromAlternate1Bit, 
                                OperatingStateType.ON);
                        }
                        else if (alternate1BitTransitionType == BitTransitionType.BIT_CHANGED_OFF)
                        {
                            FireEvent_StateChangedConnections(
                                connectionPoint.ConnectionsFromAlternate1Bit, 
                                OperatingStateType.OFF);
                        }
                    }

                    if (connectionPoint.ConnectionsFromAlternate2Bit.Count > 0)
                    {
                        if (alternate2BitTransitionType == BitTransitionType.BIT_CHANGED_ON)
                        {
                            FireEvent_StateChangedConnections(
                                connectionPoint.ConnectionsFromAlternate2Bit, 
                                OperatingStateType.ON);
                        }
                        else if (alternate2BitTransitionType == BitTransitionType.BIT_CHANGED_OFF)
                        {
                            FireEvent_StateChangedConnections(
                                connectionPoint.ConnectionsFromAlternate2Bit, 
                                OperatingStateType.OFF);
                        }
                    }

                    if (connectionPoint.ConnectionsFromAlternate3Bit.Count > 0)
                    {
                        if (alternate3BitTransitionType == BitTransitionType.BIT_CHANGED_ON)
                        {
                            FireEvent_StateChangedConnections(
                                connectionPoint.ConnectionsFromAlternate3Bit, 
                                OperatingStateType.ON);
                        }
                        else if (alternate3BitTransitionType == BitTransitionType.BIT_CHANGED_OFF)
                        {
                            FireEvent_StateChangedConnections(
                                connectionPoint.ConnectionsFromAlternate3Bit, 
                                OperatingStateType.OFF);
                        }
                    }
                    
                    #endregion

                }
                #endregion

                #region Deal bit turning off - we need to power off the outputs
                // Runs for every point, whether or not it had an edge. When control has stayed off
                // and the latch reports FINISHED, the latch is reset and the control connections
                // are sent OFF once.
                if (controlBitTransitionType == BitTransitionType.BIT_SAME_OFF &&
                    connectionPoint.LatchState == ConnectionPoint.LatchStateType.FINISHED)
                {
                    connectionPoint.ResetLatch();
                    FireEvent_StateChangedConnections(
                        connectionPoint.ConnectionsFromControlBit,
                        OperatingStateType.OFF);
                }
                #endregion
                
                #region Fire off state information for safety output elements only
                // Catch-up for safety output terminals when no edge above injected an event. On
                // the first sample every output's terminals follow its control level. After that,
                // only a falling control edge drives them inactive.
                if (connectionPoint.Element is SafetyOutput && ! terminalStateEventInjected)
                {

                    //we don't always see the on and off transitions from logic controller to this app
                    //in which case we have to force an update with the correct state - not every transition is reported
                    if (_ForceInitialSafetyOutputTerminalsUpdate)
                    {
                        if (BitIsOnOrTurnedOn(controlBitTransitionType))
                        {
                            InjectSafetyOutputTerminalStateChange(
                                connectionPoint.Element as SafetyOutput,
                                TrackerStateType.INPUT_ACTIVE);
                            terminalStateEventInjected = true;
                        }
                        else
                        {
                            InjectSafetyOutputTerminalStateChange(
                                connectionPoint.Element as SafetyOutput,
                                TrackerStateType.INPUT_INACTIVE);
                            terminalStateEventInjected = true;
                        }
                    }
                    else if (controlBitTransitionType == BitTransitionType.BIT_CHANGED_OFF)
                    {
                        InjectSafetyOutputTerminalStateChange(
                            connectionPoint.Element as SafetyOutput,
                            TrackerStateType.INPUT_INACTIVE);
                        terminalStateEventInjected = true;
                    }
                }
                #endregion
            }

            // Cleared after the first full pass, so the forced terminal refresh covers only one
            // sample unless the flag is set true again.
            _ForceInitialSafetyOutputTerminalsUpdate = false;
            #endregion


            #region Determine SafetyOutput Contributor state changes
            foreach (SafetyOutputTracker safetyOutputTracker in _SafetyOutputTrackers)
            {
                // Disabled trackers are skipped and keep the states they last held.
                if (safetyOutputTracker.IsEnabled)
                {
                    #region Derive safety output state
                    // The tracker's own output reads the new sample at its stored bit index. The
                    // fault plane is read separately from ALTERNATE0 below.
                    safetyOutputBitStateControl = newBitArrayData.GetBitState(BitArrayData.BIT_ARRAY_ID_CONTROL, safetyOutputTracker.BitIndex);
                    safetyOutputBitStateLive = newBitArrayData.GetBitState(BitArrayData.BIT_ARRAY_ID_LIVE, safetyOutputTracker.BitIndex);
                    safetyOutputBitStateAlternate1 = newBitArrayData.GetBitState(BitArrayData.BIT_ARRAY_ID_ALTERNATE1, safetyOutputTracker.BitIndex);

                    bool safetyOutputBitStateFault = newBitArrayData.GetBitState(BitArrayData.BIT_ARRAY_ID_ALTERNATE0, safetyOutputTracker.BitIndex);

                    // The tracker's input states are rebuilt between this call and
                    // LatchAllInputStates at the end of the block. Every override and every
                    // recursive call must stay between the two.
                    safetyOutputTracker.ResetAllInputLatches();

                    // A fault takes precedence over every other pattern. If the fault-reset input
                    // is wired, the element on its first source is marked READY.
                    if (safetyOutputBitStateFault)
                    {
                        #region Safety output shows a FAULT state
                        safetyOutputTracker.OutputState = TrackerStateType.FAULT;

                        if (safetyOutputTracker.SafetyOutput.Properties.InputNodeFaultReset.ConnectedSourcesCount > 0)
                        {
                            destOverride = safetyOutputTracker.SafetyOutput.Properties.InputNodeFaultReset.ConnectedSources[0].Node.Owner.Parent;
                            safetyOutputTracker.SetInputOverrideState(destOverride, TrackerStateType.INPUT_READY);
                        }

                         #endregion
                    }
                    else if (safetyOutputBitStateControl && !safetyOutputBitStateLive && safetyOutputBitStateAlternate1)
                    {
                        #region Safety output is delaying
                        // With control, live and alternate1 taken in that order, for example,
                        // 1,0,1 gives OFF_DELAY_PENDING, 0,1,1 gives ON_DELAY_PENDING, and 1,1,1
                        // or 1,0,0 falls through to ON.
                        safetyOutputTracker.OutputState = TrackerStateType.SAFETY_OUTPUT_OFF_DELAY_PENDING;
                        #endregion
                    }
                    else if (!safetyOutputBitStateControl && safetyOutputBitStateLive && safetyOutputBitStateAlternate1)
                    {
                        #region Safety output is delaying
                        safetyOutputTracker.OutputState = TrackerStateType.SAFETY_OUTPUT_ON_DELAY_PENDING;
                        #endregion
                    }
                    else
                    {

                        if (safetyOutputBitStateControl)
                        {
                            #region Safety output shows an ON state
                            safetyOutputTracker.OutputState = TrackerStateType.SAFETY_OUTPUT_ON;
                            #endregion
                        }
                        else
                        {
                            #region Safety output shows an OFF state
                            safetyOutputTracker.OutputState = TrackerStateType.SAFETY_OUTPUT_OFF;

                            // An off output with live on is treated as waiting for a reset. The
                            // latch reset source becomes READY, and the reset enable source does
                            // too when it is an IPhysicalElement.
                            if (safetyOutputBitStateLive)
                            {
                                if (safetyOutputTracker.SafetyOutput.Properties.InputNodeLatchReset.ConnectedSourcesCount > 0)
                                {
                                    destOverride = safetyOutputTracker.SafetyOutput.Properties.InputNodeLatchReset.ConnectedSources[0].Node.Owner.Parent;
                                    safetyOutputTracker.SetInputOverrideState(destOverride, TrackerStateType.INPUT_READY);

                                    if (safetyOutputTracker.SafetyOutput.Properties.InputNodeResetEnable.ConnectedSourcesCount > 0)
                                    {
                                        destOverride = safetyOutputTracker.SafetyOutput.Properties.InputNodeResetEnable.ConnectedSources[0].Node.Owner.Parent;

                                        if (destOverride is IPhysicalElement)
                                        {
                                            safetyOutputTracker.SetInputOverrideState(destOverride, TrackerStateType.INPUT_READY);
                                        }
                                    }
                                }
                            }
                            #endregion
                        } 
                    }
                    #endregion

                    #region Recurse and report on all input contributors
                    // Starts the recursion at each element wired into any of the output's input
                    // nodes, using the same new sample that was read for the output itself.
                    foreach (InputNode inputNode in safetyOutputTracker.SafetyOutput.Properties.InputNodes)
                    {
                        foreach (InputNode.Source source in inputNode.ConnectedSources)
                        {
                            this.RecurseSafetyOutputContributors(
                                newBitArrayData,
                                safetyOutputTracker,
                                source.Node.Owner.Parent);
                        }
                    } 
                    #endregion

                   // Closes the bracket opened by ResetAllInputLatches, after every override and
                   // pending state for this sample has been set.
                   safetyOutputTracker.LatchAllInputStates();
                }
            }
            #endregion

            #region Determine StatusOutput output state changes
            // The position of each status output in the project's list doubles as its bit index in
            // newStatusOutputsData and in the cached status bits, so the two orders must match.
            for (int i = 0; i < _Project.StatusOutputs.Count; i++)
            {
                statusOutputTransitionType =
                    _CachedStatusOutputsData.ComputeNewBitState(
                        newStatusOutputsData, i);


                // While the force flag is set, steady levels are promoted to edges so every status
                // output reports its state once. For example, a bit that was on and is still on
                // becomes CHANGED_ON.
                if (_ForceUpdateStatusOutputs)
                {
                    if (statusOutputTransitionType == BitTransitionType.BIT_SAME_ON)
                    {
                        statusOutputTransitionType = BitTransitionType.BIT_CHANGED_ON;
                    }
                    else if (statusOutputTransitionType == BitTransitionType.BIT_SAME_OFF)
                    {
                        statusOutputTransitionType = BitTransitionType.BIT_CHANGED_OFF;
                    }
                }

                if (statusOutputTransitionType == BitTransitionType.BIT_CHANGED_ON)
                {
                    // Status output element events carry only the control level, and the other
                    // five flags are false.
                    FireEvent_StateChangedElement(_Project.StatusOutputs[i], OperatingStateType.ON, true, false, false, false, false, false);

                    // Only the listed terminal types get a terminal event. Any other type raises
                    // the element event alone.
                    switch(_Project.StatusOutputs[i].Properties.Circuit.TerminalsValue[0].Type)
                    {
                        case TerminalType.StatusOutputHFOutputSourcing:
                        case TerminalType.StatusOutputHFOutputSinking:
                        case TerminalType.StatusOutputOutputSinking:
                        case TerminalType.StatusOutputOutputSourcing:
                        case TerminalType.StatusOutputRelayOutputNO:
                        case TerminalType.StatusOutputRelayOutputNC:
                        case TerminalType.StatusOutputScanPulse:
                            InjectStatusOutputTerminalStateChange(_Project.StatusOutputs[i], true);
                            break;
                    }
                }
                else  if (statusOutputTransitionType == BitTransitionType.BIT_CHANGED_OFF)
                {
                    FireEvent_StateChangedElement(_Project.StatusOutputs[i], OperatingStateType.OFF, false, false, false, false, false, false);

                    switch(_Project.StatusOutputs[i].Properties.Circuit.TerminalsValue[0].Type)
                    {
                        case TerminalType.StatusOutputHFOutputSourcing:
                        case TerminalType.StatusOutputHFOutputSinking:
                        case TerminalType.StatusOutputOutputSinking:
                        case TerminalType.StatusOutputOutputSourcing:
                        case TerminalType.StatusOutputRelayOutputNO:
                        case TerminalType.StatusOutputRelayOutputNC:
                        case TerminalType.StatusOutputScanPulse:
                            InjectStatusOutputTerminalStateChange(_Project.StatusOutputs[i], false);
                            break;
                    }
                }
            }

            // Cleared after the loop, so the promotion lasts for one sample unless the flag is set
            // again.
            _ForceUpdateStatusOutputs = false;
            #endregion

            #region Manage log - if log flag is active then track the canged events in time
            // The first logged sample is always stored. After that, a sample is stored only if
            // either array differs from the cache, which still holds the previous sample at this
            // point.
            if (_LogTimingDataActive)
            {
                if (_BitArrayTimeStamps.Count <= 0)
                {
                    //establish or force initial event as the first event that comes in is always stored
                    BitArrayData clonedBitArray = new BitArrayData();
                    // Each log entry is a new array filled by Copy from the incoming data, so the
                    // log does not hold the caller's instances. Its status array length comes from
                    // the cached status array.
                    BitArray clonedStatusOutputs = new BitArray(_CachedStatusOutputsData.ArrayLength);

                    clonedBitArray.Copy(newBitArrayData);
                    clonedStatusOutputs.Copy(newStatusOutputsData);

                    // The three lists are appended together, so one index gives the time, element
                    // bits and status bits of the same sample. The renderers rely on that shared
                    // index.
                    _BitArrayTimeStamps.Add(_ControllerElapsedMsec);
                    _BitArrayDataLog.Add(clonedBitArray);
                    _StatusOutputsDataLog.Add(clonedStatusOutputs);
                }
                else
                {
                    if (!_CachedBitArrayData.DoesMatch(newBitArrayData) ||
                        !_CachedStatusOutputsData.DoesMatch(newStatusOutputsData))
                    {
                        //record change
                        BitArrayData clonedBitArray = new BitArrayData();
                        BitArray clonedStatusOutputs = new BitArray(_CachedStatusOutputsData.ArrayLength);
                        clonedBitArray.Copy(newBitArrayData);
                        clonedStatusOutputs.Copy(newStatusOutputsData);

                        _BitArrayTimeStamps.Add(_ControllerElapsedMsec);
                        _BitArrayDataLog.Add(clonedBitArray);
                        _StatusOutputsDataLog.Add(clonedStatusOutputs);
                    }
                }

                // Keeps all three lists aligned at no more than MAXIMUM_LOG_ENTRIES samples by
                // dropping the same oldest entries from each.
                oldestSampleIndex = Convert.ToInt32(_BitArrayTimeStamps.Count - MAXIMUM_LOG_ENTRIES);

                if (oldestSampleIndex > 0)
                {
                    _BitArrayTimeStamps.RemoveRange(0, oldestSampleIndex);
                    _BitArrayDataLog.RemoveRange(0, oldestSampleIndex);
                    _StatusOutputsDataLog.RemoveRange(0, oldestSampleIndex);
                }

            }
            #endregion

            // Must stay at the end, because the next call compares against these caches for edges
            // and for the log-change test.
            _CachedBitArrayData.Copy(newBitArrayData);
            _CachedStatusOutputsData.Copy(newStatusOutputsData);
        }

        /// <summary>
        /// Decides, per element type, whether the current levels form that type's LIVE pattern.
        /// Every test uses the level helpers, so steady and changed values count alike. Inputs,
        /// press controls and types not listed are never LIVE.
        /// </summary>
        private bool ElementIsInLiveMode(
            Base element,
            BitTransitionType controlBitTransitionType,
            BitTransitionType liveBitTransitionType,
            BitTransitionType alternate0BitTransitionType,
            BitTransitionType alternate1BitTransitionType,
            BitTransitionType alternate2BitTransitionType,
            BitTransitionType alternate3BitTransitionType)
        {
            bool ret = false;

            if (element is Input)
            {
                //input elements do not have a LIVE state as the values are known as control change events only
                return ret;
            }

            // A safety output is LIVE when alternate1 is on together with control or live. For
            // example, control 0, live 1 and alternate1 1 is LIVE, while alternate1 0 never is.
            if (element is SolidStateSafetyOutput || element is RelaySafetyOutput)
            {
                //There are times this this will not catch enables due to the timing races between the app
                //and the controller -- that's just the way it is
                if (BitIsOnOrTurnedOn(alternate1BitTransitionType) &&
                    (BitIsOnOrTurnedOn(controlBitTransitionType) || BitIsOnOrTurnedOn(liveBitTransitionType)))
                {
                    ret = true;
                }

                return ret;
            }

            else if (element is Bypass)
            {
                // Taken together, the two clauses are true whenever alternate1 is on, whatever the
                // control level.
                if (
                    //Ok state and not muted - ON state is this or the ON state except buttons not pressed and dwell time has timed out 
                    (BitIsOnOrTurnedOn(controlBitTransitionType) && BitIsOnOrTurnedOn(alternate1BitTransitionType)) ||

                    //Cycled state - This is the state before buttons are pressed - TRUE while the AND function is waiting for buttons to be pressed
                    //but the Control bit is off -- if the module isn't providing full pathways to the SC -- it will be ON in this case but that's
                    //a corner case only - since the term "cycled" should have never been used here - this is the cycled condition
                    (BitIsOffOrTurnedOff(controlBitTransitionType) && BitIsOnOrTurnedOn(alternate1BitTransitionType))
                    )
                {
                    ret = true;
                }

                return ret;
            }

            else if (element is Muting)
            {
                // A muting block is LIVE when exactly one of alternate0, alternate1 and alternate2
                // is on. For example, 0,1,0 or 1,0,0 or 0,0,1 is LIVE, while 1,1,0 or all off is
                // not.
                if ((BitIsOffOrTurnedOff(alternate0BitTransitionType) &&
                    BitIsOnOrTurnedOn(alternate1BitTransitionType) &&
                    BitIsOffOrTurnedOff(alternate2BitTransitionType)) ||

                    (BitIsOnOrTurnedOn(alternate0BitTransitionType) &&
                    BitIsOffOrTurnedOff(alternate1BitTransitionType) &&
                    BitIsOffOrTurnedOff(alternate2BitTransitionType)) ||

                    (BitIsOffOrTurnedOff(alternate0BitTransitionType) &&
                    BitIsOffOrTurnedOff(alternate1BitTransitionType) &&
                    BitIsOnOrTurnedOn(alternate2BitTransitionType))
                    )
                {
                    ret = true;
                }

                return ret;
            }

            else if (element is MutingTHC)
            {
                // A THC muting block is LIVE whenever alternate2 is on, whatever the other planes
                // show.
                if (
                    //Mute Indicator True (Input and output bits all ON)
                    (BitIsOnOrTurnedOn(alternate2BitTransitionType)))
                {
                    ret = true;
                }

                return ret;
            }

            else if (element is EnablingDevice)
            {
                // An enabling device is LIVE only with control, live and alternate0 all on.
                if (BitIsOnOrTurnedOn(controlBitTransitionType) &&
                    BitIsOnOrTurnedOn(liveBitTransitionType) &&
                    BitIsOnOrTurnedOn(alternate0BitTransitionType))
                {
                    ret = true;
                }

                return ret;
            }

            else if (element is PressControl)
            {
                return ret; // Not applicable
            }

            else if (element is OneShot)
            {
                // A one-shot is LIVE whenever alternate0 is on.
                if (BitIsOnOrTurnedOn(alternate0BitTransitionType))
                {
                    ret = true;
                }

                return ret;
            }

            else if (element is Delay)
            {
                // A delay is LIVE while control and live differ, or when both are on with
                // alternate0 also on.
                if (BitIsOnOrTurnedOn(controlBitTransitionType) &&
                    BitIsOffOrTurnedOff(liveBitTransitionType))
                {
                    ret = true; //IN, OFF, delta T
                }
                else if (BitIsOffOrTurnedOff(controlBitTransitionType) &&
                    BitIsOnOrTurnedOn(liveBitTransitionType))
                {
                    ret = true;  //Out, ON, delta T
                }
                else if (BitIsOnOrTurnedOn(controlBitTransitionType) &&
                    BitIsOnOrTurnedOn(liveBitTransitionType) &&
                    BitIsOnOrTurnedOn(alternate0BitTransitionType))
                {
                    ret = true; //IN, ON, fault
                }

                return ret;
            }

            // Any other element type falls through with false, so only the types listed above can
            // ever report LIVE.
            return ret;
        }

        /// <summary>
        /// True when the new level is on, whether it has just risen or was already on.
        /// </summary>
        protected bool BitIsOnOrTurnedOn(BitTransitionType bitTransitionType)
        {
            return (
                bitTransitionType == BitTransitionType.BIT_SAME_ON ||
                bitTransitionType == BitTransitionType.BIT_CHANGED_ON);
        }

        /// <summary>
        /// True when the new level is off, whether it has just fallen or was already off.
        /// </summary>
        protected bool BitIsOffOrTurnedOff(BitTransitionType bitTransitionType)
        {
            return (
                bitTransitionType == BitTransitionType.BIT_SAME_OFF ||
                bitTransitionType == BitTransitionType.BIT_CHANGED_OFF);
        }

        /// <summary>
        /// True only for an edge in either direction, never for a steady level.
        /// </summary>
        protected bool BitChangedState(BitTransitionType bitTransitionType)
        {
            return (
                bitTransitionType == BitTransitionType.BIT_CHANGED_ON ||
                bitTransitionType == BitTransitionType.BIT_CHANGED_OFF);
        }
        

        /// <summary>
        /// Updates the terminal states of a module
        /// </summary>
        /// <param name="moduleIndex"></param>
        /// <param name="terminalStatesBitArray">The terminal state bit array</param>
        public void UpdateMonitor(
            ushort moduleIndex,
            BitArray terminalStatesBitArray)
        {
            DebouncedTerminal[] debouncedTerminals = null;
            List<TerminalState> terminalStates = null;
            Module module = null;
            Terminal terminal = null;
            // When EtherCAT is added, every nonzero module index is shifted up by one before use.
            // For example, 0 stays 0 and 2 becomes 3 for both the debounce list and
            // project.Modules.
            ushort modIndex = (_Project.IsEthercatAdded && moduleIndex > 0) ? (ushort)(moduleIndex + 1) : moduleIndex;

            if (terminalStatesBitArray == null)
            {
                throw new ArgumentNullException("terminalStatesArray");
            }

            // An index beyond the known modules is ignored without an event.
            if (modIndex >= _ModuleDebouncedTerminals.Count)
            {
                return;
            }

            // The debounce array and the Module are taken at the same shifted index, because the
            // constructor built the arrays in module order.
            debouncedTerminals = _ModuleDebouncedTerminals[modIndex];
            module = _Project.Modules[modIndex];

            #region Ensure that when we connect to the controller we get at least one pass through of terminal states
            // Each module's first sample builds the full terminal picture and creates the
            // debouncers. Every later sample for that module only reports debounced changes.
            if (!_ForceInitialTerminalsUpdateDone.Contains(module))
            {
                terminalStates = new List<TerminalState>();

                for (int i = 0; i < debouncedTerminals.Length; i++)
                {
                    // Slots are numbered from 0 to the summed Rows x Columns count, and a slot
                    // with no terminal is skipped.
                    terminal = module.Terminals.LookupTerminalByNumericID(i);

                    if(terminal != null)
                    { 
                        switch(terminal.Type)
                        {
                            // Unassigned terminals are always reported active on the first pass,
                            // whatever the incoming bit says.
                            case TerminalType.NOT_DEFINED:
                                terminalStates.Add(new TerminalState(terminal, TrackerStateType.INPUT_ACTIVE));
                                break;
                            case TerminalType.SOLID_STATE_OUTPUT_1A:
                            case TerminalType.SOLID_STATE_OUTPUT_1B:
                            case TerminalType.SOLID_STATE_OUTPUT_2A:
                            case TerminalType.SOLID_STATE_OUTPUT_2B:
                            case TerminalType.SOLID_STATE_OUTPUT_3A:
                            case TerminalType.SOLID_STATE_OUTPUT_3B:
                            case TerminalType.SOLID_STATE_OUTPUT_4A:
                            case TerminalType.SOLID_STATE_OUTPUT_4B:
                                // Solid-state output terminals start inactive whatever the bit
                                // shows. Their later states come only from injected safety output
                                // events.
                                terminalStates.Add(new TerminalState(terminal, TrackerStateType.INPUT_INACTIVE));
                                break;
                            // Input and convertible terminals are the only types whose first-pass
                            // state follows the incoming bit.
                            case TerminalType.INPUT:
                            case TerminalType.CONVERTIBLE_ONLY:
                                if(terminalStatesBitArray.GetBitState(i))  //ON!
                                {
                                    // Only input and convertible terminals get a debouncer. Every
                                    // other slot stays null and is skipped on later passes, so
                                    // those terminals never change state through this method.
                                    debouncedTerminals[i] = CreateDebounceTerminal(terminal, true);

                                    // An active input terminal with no users is reported as FAULT
                                    // rather than ACTIVE, and the debounced path below applies the
                                    // same rule.
                                    if (terminal.HasUsers)
                                    {
                                        terminalStates.Add(new TerminalState(terminal, TrackerStateType.INPUT_ACTIVE));
                                    }
                                    else
                                    {
                                        terminalStates.Add(new TerminalState(terminal, TrackerStateType.FAULT));
                                    }
                                }
                                else
                                {
                                    debouncedTerminals[i] = CreateDebounceTerminal(terminal, false); 
                                    terminalStates.Add(new TerminalState(terminal, TrackerStateType.INPUT_INACTIVE));
                                }
                                break;
                        }
                    }
                }

                // The first pass always raises an event for the module, even with an empty list,
                // and passes the shifted index.
                FireEvent_StateChangedTerminals(module, modIndex, terminalStates);

                if (!_ForceInitialTerminalsUpdateDone.Contains(module))
                {
                    _ForceInitialTerminalsUpdateDone.Add(module);
                }
            }
            #endregion
            else
            {
                #region No need to block because we had a full pass - work on debouncers
                // Only slots that got a debouncer on the first pass are updated, and each is fed
                // the bit at its own slot number.
                for (int i = 0; i < debouncedTerminals.Length; i++)
                {
                    if (debouncedTerminals[i] != null)
                    {
                        // A true return from UpdateTerminalState means the debounced state
                        // changed. The list is created only then, so a sample with no changes
                        // raises no event.
                        if (debouncedTerminals[i].UpdateTerminalState(
                            terminalStatesBitArray.GetBitState(i)))
                        {
                            if (terminalStates == null)
                            {
                                terminalStates = new List<TerminalState>();
                            }

                            if (debouncedTerminals[i].State)
                            {
                                if (debouncedTerminals[i].Terminal.HasUsers)
                                {
                                    terminalStates.Add(new TerminalState(debouncedTerminals[i].Terminal, TrackerStateType.INPUT_ACTIVE));
                                }
                                else
                                {
                                    terminalStates.Add(new TerminalState(debouncedTerminals[i].Terminal, TrackerStateType.FAULT));
                                }
                            }
                            else
                            {
                                terminalStates.Add(new TerminalState(debouncedTerminals[i].Terminal, TrackerStateType.INPUT_INACTIVE));
                            }
                        }
                    }
                }

                // No event is raised unless at least one debounced terminal changed in this
                // sample.
                if (terminalStates != null)
                {
                    FireEvent_StateChangedTerminals(module, moduleIndex, terminalStates);
                } 
                #endregion
            }
        }

        /// <summary>
        /// Virtual factory called for input and convertible terminals on a module's first pass, so
        /// a subclass can return its own DebouncedTerminal.
        /// </summary>
        protected virtual DebouncedTerminal CreateDebounceTerminal(Terminal terminal, bool initialState)
        {
            return new DebouncedTerminal(terminal, initialState);
        }


        /// <summary>
        /// Stores the latest log records, raises StateChangedLockoutLogRecords when they changed
        /// </summary>
        /// <param name="lockoutLogRecords"></param>
        public void UpdateMonitor(List<FaultLogRecord> lockoutLogRecords)
        {
            // Decides whether to report by three checks in order: never reported yet, a different
            // count, then a mismatch at any position.
            bool fireEvent = false;

            // Until the first event, the list is reported even when it matches the stored copy or
            // is empty.
            if (!_LockoutLogsEventFired)
            {
                fireEvent = true;
            }

            // A count change always fires. With equal counts, records are compared in order and
            // the first mismatch fires. For example, stored 3 against incoming 3 with the second
            // record different fires, and incoming 4 fires without comparing.
            if (_LockoutLogRecords.Count != lockoutLogRecords.Count)
            {
                fireEvent = true;
            }

            // The position-by-position loop is safe only because the counts are known to be equal
            // at this point.
            if(!fireEvent)
            {
                if (lockoutLogRecords.Count > 0)
                {
                   for (int i = 0; i < lockoutLogRecords.Count; i++)
                    {
                        if (!_LockoutLogRecords[i].DoesMatch(lockoutLogRecords[i]))
                        {
                            fireEvent = true;
                            break;
                        }
                    }
                }
            }

            if (fireEvent)
            {
                // The stored list is cleared and refilled rather than replaced, so the event
                // always receives the monitor's own list instance.
                _LockoutLogRecords.Clear();
                _LockoutLogRecords.AddRange(lockoutLogRecords);
                FireEvent_StateChangedLockoutLogRecords(_LockoutLogRecords);
            }
        }
        #endregion

        /// <summary>
        /// Isd updates keep no state in this class; each one is relayed unchanged as its event.
        /// </summary>
        public void UpdateMonitorIsdChannels(IsdChannelInfo[] infos)
        {
            FireEvent_StateChangedIsdChannels(infos);
        }

        /// <summary>
        /// The received channel number travels with the array so handlers can tell which of the
        /// channels this update is for.
        /// </summary>
        public void UpdateMonitorIsdChannels4(IsdChannelInfo[] infos, int channelReceived)
        {
            FireEvent_StateChangedIsdChannels4(infos, channelReceived);
        }

        public void UpdateMonitorIsdChainInfo(IsdChainInfo info)
        {
            FireEvent_StateChangedIsdChainInfo(info);
        }

        public void UpdateMonitorIsdDeviceInfo(IsdDeviceInfo info)
        {
            FireEvent_StateChangedIsdDevice(info);
        }
        #region Signal Scope Capture methods
        /// <summary>
        /// This was an exploratory operation to see if we could write a tracefile
        /// that would provide the same or nearly the same level of integration
        /// as the Timing Analyzer does beside it as a separate excel style file
        /// with the NXP ARM11 cores
        /// 
        /// Other BMO's to be considered:
        /// Oscillators
        /// External connections/trigger/recover
        /// </summary>
        /// <param name="fileWriter"></param>
        /// <param name="entry"></param>
        /// <param name="bitArrayID"></param>
        /// <param name="position"></param>
        private void GenerateScopeElementTrace(TextWriter fileWriter, BitIndexedEntry entry, int bitArrayID, int position)
        {
            // Writes one plane of one bit-indexed entry as a text signal block, using the logged
            // samples.
            BitTransitionType controlBitTransitionType;
            string eventType;
            string initialState = "L";
            
            // The start level comes from the first logged sample, so the log needs at least one
            // entry.
            if (_BitArrayDataLog[0].GetBitState(bitArrayID, entry.BitIndex))
            {
                initialState = "H";
            }

            int totalEdges = 0;
            string lineStyle = "Solid1_Dash1";
            // Edges are counted in a first pass because the header needs the count before the edge
            // records. Each entry i is compared with entry i-1.
            for (int i = 1; i < _BitArrayDataLog.Count; i++)
            {
                controlBitTransitionType = _BitArrayDataLog[i - 1].
                    ComputeNewBitState(_BitArrayDataLog[i], bitArrayID, entry.BitIndex);

                if (controlBitTransitionType == BitTransitionType.BIT_CHANGED_OFF ||
                    controlBitTransitionType == BitTransitionType.BIT_CHANGED_ON)
                {
                    totalEdges++;
                }
            }

            // A trace with at least one edge is drawn with the solid style, and a flat trace keeps
            // the dashed default.
            if (totalEdges > 0)
            {
                lineStyle = "Solid2";
            }


            string name = entry.Element.FullName;
            string color;
            string visible;

            // The suffix and colour identify the plane. ALTERNATE0 is tagged as the fault plane,
            // and an unknown plane ID still produces a block with a placeholder suffix.
            if (bitArrayID == BitArrayData.BIT_ARRAY_ID_CONTROL)
            {
                name += "(C)";
                color = "#00AA00";
                visible = "true";
            }
            else if (bitArrayID == BitArrayData.BIT_ARRAY_ID_LIVE)
            {
                name += "(L)";
                color = "#0000CC";
                visible = "true";
            }
            else if (bitArrayID == BitArrayData.BIT_ARRAY_ID_ALTERNATE1)
            {
                name += "(A1)";
                color = "#0088CC";
                visible = "true";
            }
            else if (bitArrayID == BitArrayData.BIT_ARRAY_ID_ALTERNATE2)
            {
                name += "(A2)";
                color = "#8800CC";
                visible = "true";
            }
            else if (bitArrayID == BitArrayData.BIT_ARRAY_ID_ALTERNATE3)
            {
                name += "(A3)";
                color = "#88CC00";
                visible = "true";
            }
            else if (bitArrayID == BitArrayData.BIT_ARRAY_ID_ALTERNATE0)
            {
                name += "(F)";
                color = "#EE0000";
                visible = "true";
            }
            else
            {
                name += "(??)";
                color = "#000000";
                visible = "true";
            }

            // Writes the header fields, then one Edge block per change in sample order, then the
            // end marker.
            fileWriter.Write("Digital_Signal" + Environment.NewLine);
            fileWriter.Write("     Position:          " + position.ToString() + Environment.NewLine);
            fileWriter.Write("     Name:              " + name + Environment.NewLine);
            fileWriter.Write("     Start_State:       " + initialState + Environment.NewLine);
            fileWriter.Write("     Number_Edges:      " + totalEdges.ToString() + Environment.NewLine);
            fileWriter.Write("     Rise_Time:         1.0E-6" + Environment.NewLine);
            fileWriter.Write("     Fall_Time:         1.0E-6" + Environment.NewLine);
            fileWriter.Write("       Visible:         " + visible  + Environment.NewLine);
            fileWriter.Write("    Line_Style:         " + lineStyle + Environment.NewLine);
            fileWriter.Write("        Height:         10" + Environment.NewLine);
            fileWriter.Write("         Color:         " + color + Environment.NewLine);

            // Repeats the edge test of the counting pass, so the number of Edge blocks always
            // equals Number_Edges.
            for (int i = 1; i < _BitArrayDataLog.Count; i++)
            {
                eventType = "";

                controlBitTransitionType = _BitArrayDataLog[i - 1].
                    ComputeNewBitState(_BitArrayDataLog[i], bitArrayID, entry.BitIndex);

                if (controlBitTransitionType == BitTransitionType.BIT_CHANGED_OFF)
                {
                    eventType = "L";
                }
                else if (controlBitTransitionType == BitTransitionType.BIT_CHANGED_ON)
                {
                    eventType = "H";
                }

                if (eventType.Length > 0)
                {
                    // Log timestamps are controller milliseconds, and dividing by 1000.0 gives
                    // seconds. For example, 12345 becomes 12.345.
                    double eventTime = System.Convert.ToDouble(_BitArrayTimeStamps[i]/1000.0);

                    fileWriter.Write("          Edge" + Environment.NewLine);
                    fileWriter.Write("              Min:             " + eventTime.ToString() + Environment.NewLine);
                    fileWriter.Write("              Max:             " + eventTime.ToString() + Environment.NewLine);
                    fileWriter.Write("              State:             " + eventType + Environment.NewLine);
                    fileWriter.Write("          Edge_End" + Environment.NewLine);
                }
            }

            fileWriter.Write("Digital_Signal_End" + Environment.NewLine);
        }

        /// <summary>
        /// Writes one status output as a text signal block with fixed colour and visibility. Its
        /// edge times come from _BitArrayTimeStamps, which shares its index with
        /// _StatusOutputsDataLog because both are appended together.
        /// </summary>
        private void GenerateScopeStatusOutputTrace(
            TextWriter fileWriter, 
            int statusOutputIndex,
            int position)
        {
            BitTransitionType controlBitTransitionType;
            string name;
            string eventType;
            string lineStyle = "Solid1_Dash1";

            string initialState = "L";

            // The start level comes from the first stored status sample, so the log must not be
            // empty.
            if (_StatusOutputsDataLog[0].GetBitState(statusOutputIndex))
            {
                initialState = "H";
            }

            int totalEdges = 0;
            
            // The count loop is bounded by _BitArrayDataLog.Count and the edge loop by
            // _StatusOutputsDataLog.Count. UpdateMonitor and the LogTimingData setter always grow
            // and clear the two lists together.
            for (int i = 1; i < _BitArrayDataLog.Count; i++)
            {
                controlBitTransitionType = _StatusOutputsDataLog[i - 1].
                    ComputeNewBitState(_StatusOutputsDataLog[i], statusOutputIndex);

                if (controlBitTransitionType == BitTransitionType.BIT_CHANGED_OFF ||
                    controlBitTransitionType == BitTransitionType.BIT_CHANGED_ON)
                {
                    totalEdges++;
                }
            }

            if (totalEdges > 0)
            {
                lineStyle = "Solid2";
            }

            // The trace name is the status output's full name, and its index in the project list
            // is also its bit index in every stored sample.
            name = _Project.StatusOutputs[statusOutputIndex].FullName;
            
            fileWriter.Write("Digital_Signal" + Environment.NewLine);
            fileWriter.Write("     Position:          " + position.ToString() + Environment.NewLine);
            fileWriter.Write("     Name:              " + name + Environment.NewLine);
            fileWriter.Write("     Start_State:       " + initialState + Environment.NewLine);
            fileWriter.Write("     Number_Edges:      " + totalEdges.ToString() + Environment.NewLine);
            fileWriter.Write("     Rise_Time:         1.0E-6" + Environment.NewLine);
            fileWriter.Write("     Fall_Time:         1.0E-6" + Environment.NewLine);
            fileWriter.Write("       Visible:         true" + Environment.NewLine);
            fileWriter.Write("    Line_Style:         " + lineStyle + Environment.NewLine);
            fileWriter.Write("        Height:         10" + Environment.NewLine);
            fileWriter.Write("         Color:         #4400AA" + Environment.NewLine);

            for (int i = 1; i < _StatusOutputsDataLog.Count; i++)
            {
                eventType = "";

                controlBitTransitionType = _StatusOutputsDataLog[i - 1].
                    ComputeNewBitState(_StatusOutputsDataLog[i], statusOutputIndex);

                if (controlBitTransitionType == BitTransitionType.BIT_CHANGED_OFF)
                {
                    eventType = "L";
                }
                else if (controlBitTransitionType == BitTransitionType.BIT_CHANGED_ON)
                {
                    eventType = "H";
                }

                if (eventType.Length > 0)
                {
                    // Converted to seconds the same way as element edges, so both kinds of trace
                    // share one time axis.
                    double eventTime = System.Convert.ToDouble(_BitArrayTimeStamps[i] /1000.0);

                    fileWriter.Write("          Edge" + Environment.NewLine);
                    fileWriter.Write("              Min:             " + eventTime.ToString() + Environment.NewLine);
                    fileWriter.Write("              Max:             " + eventTime.ToString() + Environment.NewLine);
                    fileWriter.Write("              State:             " + eventType + Environment.NewLine);
                    fileWriter.Write("          Edge_End" + Environment.NewLine);
                }
            }

            fileWriter.Write("Digital_Signal_End" + Environment.NewLine);
        }
        #endregion

        #region Timing Analyzer methods
        /// <summary>
        /// Builds the text trace in memory from the logged samples. Logging must be off, and the
        /// log must not be empty, because the first and last timestamps are read directly.
        /// </summary>
        public MemoryStream GenerateTimingAnalyzerFile()
        {
            // Throws if logging is still requested, so the log cannot change while it is being
            // written.
            if (LogTimingData)
            {
                throw new Exception("Attempt to generate timing analyzer when log is running");
            }

            MemoryStream memoryStream = new MemoryStream();
            // The writer is flushed but never closed, so the memory stream stays open for the
            // caller and is left positioned at its end.
            TextWriter fileWriter = new StreamWriter(memoryStream);
            int position;
            // The start uses integer division before conversion, so it is floored to whole
            // seconds, while the end keeps its fraction. For example, 12345 and 15678 ms give a
            // start of 12 and an end of 15.678.
            double startTimeMsec = System.Convert.ToDouble(Convert.ToUInt64(_BitArrayTimeStamps[0] / 1000));
            double endTimeMsec = System.Convert.ToDouble(_BitArrayTimeStamps[_BitArrayTimeStamps.Count - 1] / 1000.0);

            // The small addition to the end pushes it just past the last logged time, so in the
            // example above the end becomes 15.679.
            endTimeMsec += 0.001;

            fileWriter.Write("Timing Analyzer Settings" + Environment.NewLine);
            fileWriter.Write("     TA_Version:        0.957" + Environment.NewLine);
            fileWriter.Write("     Time_Scale:        0.001" + Environment.NewLine);
            fileWriter.Write("     Time_Per_Division: 1.0" + Environment.NewLine);
            fileWriter.Write("     Number_Divisions:  200" + Environment.NewLine);
            fileWriter.Write("     Start_Time:        " + startTimeMsec.ToString() + Environment.NewLine);
            fileWriter.Write("     End_Time:          " + endTimeMsec.ToString() + Environment.NewLine);

            // Positions number traces consecutively from 1: six per bit-indexed entry in the order
            // control, live, alternate1, alternate2, alternate3, fault, then one per status
            // output. For example, two entries and three status outputs use positions 1 to 15.
            position = 1;
            foreach (BitIndexedEntry entry in _Project.BitIndexes.BitIndexedEntries)
            {
                GenerateScopeElementTrace(fileWriter, entry, 
                    BitArrayData.BIT_ARRAY_ID_CONTROL,position); position++;
                GenerateScopeElementTrace(fileWriter, entry, 
                    BitArrayData.BIT_ARRAY_ID_LIVE, position); position++;
                GenerateScopeElementTrace(fileWriter, entry, 
                    BitArrayData.BIT_ARRAY_ID_ALTERNATE1, position); position++;
                GenerateScopeElementTrace(fileWriter, entry, 
                    BitArrayData.BIT_ARRAY_ID_ALTERNATE2, position); position++;
                GenerateScopeElementTrace(fileWriter, entry, 
                    BitArrayData.BIT_ARRAY_ID_ALTERNATE3, position); position++;
                GenerateScopeElementTrace(fileWriter, entry, 
                    BitArrayData.BIT_ARRAY_ID_ALTERNATE0, position); position++;
            }

            // Status output traces continue the numbering from the last element position.
            for (int i = 0; i < _Project.StatusOutputs.Count; i++)
            {
                GenerateScopeStatusOutputTrace(fileWriter, i, position); position++;
            }

            // Flushing pushes the buffered text into the memory stream before it is returned.
            fileWriter.Flush();

            return memoryStream;
        }
        #endregion

        #region Banner Scope methods
        /// <summary>
        /// Writes one XML Trace element, with its Edge children, for one plane of one entry. The
        /// name, visibility, colour and access level depend on the plane and on the element type.
        /// </summary>
        private void GenerateBannerScopeTraceElement(
            XmlWriter xmlWriter,
            BitIndexedEntry entry,
            int bitArrayID)
        {
            BitTransitionType controlBitTransitionType;
            string name;
            string eventType;
            string visibility;
            string color;
            string initialState = "L";
            
            // The start level is taken from the first logged sample at this entry's bit index.
            if (_BitArrayDataLog[0].GetBitState(bitArrayID, entry.BitIndex))
            {
                initialState = "H";
            }

            int totalEdges = 0;
            for (int i = 1; i < _BitArrayDataLog.Count; i++)
            {
                controlBitTransitionType = _BitArrayDataLog[i - 1].
                    ComputeNewBitState(_BitArrayDataLog[i], bitArrayID, entry.BitIndex);

                if (controlBitTransitionType == BitTransitionType.BIT_CHANGED_OFF ||
                    controlBitTransitionType == BitTransitionType.BIT_CHANGED_ON)
                {
                    totalEdges++;
                }
            }

            // Access separates planes meant for users from developer-only planes. Every branch
            // below assigns it together with name, visibility and colour.
            string access = "";

            // For primary safety outputs the control plane is labelled Primary, and alternate1 or
            // alternate2 is labelled Secondary. For bypass blocks, alternate1 is Secondary,
            // alternate2 High and alternate3 Low. Other planes keep generic names and developer
            // access.
            if (bitArrayID == BitArrayData.BIT_ARRAY_ID_CONTROL)
            {
                if (entry.Element.Type == ElementType.PrimarySafetyOutput)
                {
                    name = "Primary";
                }
                else
                {
                    name = "Control";
                }

                visibility = "Visible";
                color = "Green";
                access = "User";
            }
            else if (bitArrayID == BitArrayData.BIT_ARRAY_ID_LIVE)
            {
                name = "Live";
                visibility = "Collapsed";
                color = "Blue";
                access = "Developer";
            }
            else if (bitArrayID == BitArrayData.BIT_ARRAY_ID_ALTERNATE1)
            {
                if (entry.Element.Type == ElementType.PrimarySafetyOutput ||
                    entry.Element.Type == ElementType.FUNCTION_BLOCK_BYPASS)
                {
                    name = "Secondary";
                    visibility = "Visible";
                    color = "Green";
                    access = "User";
                }
                else
                {
                    name = "Alternate#1";
                    visibility = "Collapsed";
                    color = "Purple";
                    access = "Developer";
                }
            }
            else if (bitArrayID == BitArrayData.BIT_ARRAY_ID_ALTERNATE2)
            {
                if (entry.Element.Type == ElementType.PrimarySafetyOutput)
                {
                    name = "Secondary";
                    visibility = "Visible";
                    color = "Green";
                    access = "User";
                }
                else if (entry.Element.Type == ElementType.FUNCTION_BLOCK_BYPASS)
                {
                    name = "High";
                    visibility = "Visible";
                    color = "Green";
                    access = "User";
                }
                else
                {
                    name = "Alternate#2";
                    visibility = "Collapsed";
                    color = "Purple";
                    access = "Developer";
                }

            }
            else if (bitArrayID == BitArrayData.BIT_ARRAY_ID_ALTERNATE3)
            {
                if (entry.Element.Type == ElementType.FUNCTION_BLOCK_BYPASS)
                {
                    name = "Low";
                    visibility = "Visible";
                    color = "Green";
                    access = "User";
                }
                else
                {
                    name = "Alternate#2";
                    visibility = "Collapsed";
                    color = "Purple";
                    access = "Developer";
                }
            }
            else if (bitArrayID == BitArrayData.BIT_ARRAY_ID_ALTERNATE0)
            {
                // For blocks the fault plane is labelled as a plain alternate plane with developer
                // access. For other elements it is a user-visible Fault trace.
                if (entry.Element is Block)
                {
                    name = "Alternate#0";
                    color = "Purple";
                    access = "Developer";
                }
                else
                {
                    name = "Fault";
                    color = "Red";
                    access = "User";
                }

                // The fault-plane trace is shown only if it ever changes during the log or starts
                // high, and is collapsed otherwise.
                if(totalEdges > 0 || initialState == "H")
                {
                    visibility = "Visible";
                }
                else
                {
                    visibility = "Collapsed";
                }
            }
            else
            {
                name = "(Unknown)";
                visibility = "Collapsed";
                color = "Black";
                access = "Developer";
            }

            // The trace records the numeric plane ID and its edge count, so a reader can match
            // each trace to its bit plane.
            xmlWriter.WriteStartElement("Trace");
            xmlWriter.WriteAttributeString("TextID", name);
            xmlWriter.WriteAttributeString("BitArrayID", bitArrayID.ToString());
            xmlWriter.WriteAttributeString("StartState", initialState);
            xmlWriter.WriteAttributeString("Visibility", visibility);
            xmlWriter.WriteAttributeString("Color", color);
            xmlWriter.WriteAttributeString("Access", access);
            xmlWriter.WriteAttributeString("TotalEdges", totalEdges.ToString());

            for (int i = 1; i < _BitArrayDataLog.Count; i++)
            {
                eventType = "";

                controlBitTransitionType = _BitArrayDataLog[i - 1].
                    ComputeNewBitState(_BitArrayDataLog[i], bitArrayID, entry.BitIndex);

                if (controlBitTransitionType == BitTransitionType.BIT_CHANGED_OFF)
                {
                    eventType = "L";
                }
                else if (controlBitTransitionType == BitTransitionType.BIT_CHANGED_ON)
                {
                    eventType = "H";
                }

                if (eventType.Length > 0)
                {
                    xmlWriter.WriteStartElement("Edge");
                    xmlWriter.WriteAttributeString("State", eventType);
                    // Unlike the text trace, edge times here are raw controller milliseconds.
                    xmlWriter.WriteAttributeString("TimeMsec", _BitArrayTimeStamps[i].ToString());
                    xmlWriter.WriteEndElement();
                }
            }

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes one status output as an XML trace with user access, indexed by its position in
        /// the project's status output list.
        /// </summary>
        private void GenerateBannerScopeTraceStatusOutput(XmlWriter xmlWriter, int statusOutputIndex)
        {
            BitTransitionType controlBitTransitionType;
            string name;
            string eventType;
            string color;
            string visibility;
            string initialState = "L";

            if (_StatusOutputsDataLog[0].GetBitState(statusOutputIndex))
            {
                initialState = "H";
            }

            int totalEdges = 0;
            for (int i = 1; i < _BitArrayDataLog.Count; i++)
            {
                controlBitTransitionType = _StatusOutputsDataLog[i - 1].
                    ComputeNewBitState(_StatusOutputsDataLog[i], statusOutputIndex);

                if (controlBitTransitionType == BitTransitionType.BIT_CHANGED_OFF ||
                    controlBitTransitionType == BitTransitionType.BIT_CHANGED_ON)
                {
                    totalEdges++;
                }
            }

            name = _Project.StatusOutputs[statusOutputIndex].FullName;

            // The trace is visible only if it ever changes or starts high, matching the rule for
            // fault planes.
            if (totalEdges > 0 || initialState == "H")
            {
                visibility = "Visible";
            }
            else
            {
                visibility = "Collapsed";
            }

            // Colour is chosen by the output's element type, and any type not listed gets a
            // default colour.
            switch (_Project.StatusOutputs[statusOutputIndex].Type)
            {
                case ElementType.StatusOutputHFOutputSourcing:
                case ElementType.StatusOutputHFOutputSinking:
                case ElementType.StatusOutputOutputSinking:
                case ElementType.StatusOutputOutputSourcing:
                case ElementType.StatusOutputScanPulse:
                    color = "Red";
                    break;
                case ElementType.StatusOutputRelayOutputNC:
                case ElementType.StatusOutputRelayOutputNO:
                    color = "Green";
                    break;
                default:
                    color = "Black";
                    break;
            }

            // StatusOutputIndex replaces BitArrayID so a reader can map the trace back to the
            // status bit array.
            xmlWriter.WriteStartElement("Trace");
            xmlWriter.WriteAttributeString("TextID", name);
            xmlWriter.WriteAttributeString("StatusOutputIndex", statusOutputIndex.ToString());
            xmlWriter.WriteAttributeString("StartState", initialState);
            xmlWriter.WriteAttributeString("Visibility", visibility);
            xmlWriter.WriteAttributeString("Color", color);
            xmlWriter.WriteAttributeString("Access", "User");
            xmlWriter.WriteAttributeString("TotalEdges", totalEdges.ToString());

            for (int i = 1; i < _StatusOutputsDataLog.Count; i++)
            {
                eventType = "";

                controlBitTransitionType = _StatusOutputsDataLog[i - 1].
                    ComputeNewBitState(_StatusOutputsDataLog[i], statusOutputIndex);

                if (controlBitTransitionType == BitTransitionType.BIT_CHANGED_OFF)
                {
                    eventType = "L";
                }
                else if (controlBitTransitionType == BitTransitionType.BIT_CHANGED_ON)
                {
                    eventType = "H";
                }

                if (eventType.Length > 0)
                {
                    xmlWriter.WriteStartElement("Edge");
                    xmlWriter.WriteAttributeString("State", eventType);
                    // Edge times are raw controller milliseconds taken from the shared timestamp
                    // list at the same sample index.
                    xmlWriter.WriteAttributeString("TimeMsec", _BitArrayTimeStamps[i].ToString());
                    xmlWriter.WriteEndElement();
                }
            }

            xmlWriter.WriteEndElement();

        }

        /// <summary>
        /// Writes the lockout trace from the lockout value and timestamp lists. These lists are
        /// kept separately from the bit-array log and have their own time base.
        /// </summary>
        private void GenerateBannerScopeTraceLockoutStates(XmlWriter xmlWriter)
        {
            string initialState = "L";

            // The lockout log must hold at least one entry. It is seeded with the control mode
            // when logging starts and then filled on control mode changes while logging.
            if (_LockoutStatesLog[0])
            {
                initialState = "H";
            }


            string eventType;
            string visibility;
            string color;
            int totalEdges = 0;

            // Edges are found by comparing neighbouring values, so repeated equal entries produce
            // no edge. For example, false, true, true, false gives 2 edges.
            for (int i = 1; i < _LockoutStatesLog.Count; i++)
            {
                if(_LockoutStatesLog[i-1] != _LockoutStatesLog[i])
                {
                    totalEdges ++;
                }
            }

            if (totalEdges > 0 || initialState == "H")
            {
                visibility = "Visible";
            }
            else
            {
                visibility = "Collapsed";
            }

            color = "Red";

            xmlWriter.WriteStartElement("Trace");
            xmlWriter.WriteAttributeString("TextID", "Lockout");
            xmlWriter.WriteAttributeString("StartState", initialState);
            xmlWriter.WriteAttributeString("Visibility", visibility);
            xmlWriter.WriteAttributeString("Color", color);
            xmlWriter.WriteAttributeString("Access", "User");
            xmlWriter.WriteAttributeString("TotalEdges", totalEdges.ToString());

            for (int i = 1; i < _LockoutStatesLog.Count; i++)
            {
                eventType = "";

                // An edge is written as H when the later value is a lockout and as L when it is
                // not.
                if (_LockoutStatesLog[i - 1] != _LockoutStatesLog[i])
                {
                    if (_LockoutStatesLog[i])
                    {
                        eventType = "H";
                    }
                    else
                    {
                        eventType = "L";
                    }

                    xmlWriter.WriteStartElement("Edge");
                    xmlWriter.WriteAttributeString("State", eventType);
                    // Edge times come from the lockout timestamp list, which is indexed in step
                    // with the lockout values.
                    xmlWriter.WriteAttributeString("TimeMsec", _LockoutStatesTimeStamps[i].ToString());
                    xmlWriter.WriteEndElement();
                }
            }

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Builds the XML capture in memory. It contains one System group holding the lockout
        /// trace, one group per bit-indexed entry with six plane traces, and one group for all
        /// status outputs when there are any.
        /// </summary>
        public MemoryStream GenerateBannerScopeCapture()
        {
            if (LogTimingData)
            {
                throw new Exception("Attempt to generate timing analyzer when log is running");

            }

            int totalTraces = 0;

            // TotalGroups counts the System group, one group per entry, and the status output
            // group if present. For example, 10 entries plus some status outputs give 12.
            totalTraces = 1 + _Project.BitIndexes.BitIndexedEntries.Count;
            if (_Project.StatusOutputs.Count > 0)
            {
                totalTraces += 1;
            }

            // The XML is indented with four spaces and uses the platform newline.
            MemoryStream memoryStream = new MemoryStream();
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.Indent = true;
            xmlWriterSettings.IndentChars = "    ";
            xmlWriterSettings.NewLineChars = Environment.NewLine;

            XmlWriter xmlWriter = XmlWriter.Create(memoryStream, xmlWriterSettings);

            xmlWriter.WriteStartElement("BannerScopeCapture");
            xmlWriter.WriteAttributeString("Version", "1");
            xmlWriter.WriteAttributeString("ConfigurationName", _Project.ConfigurationName);
            xmlWriter.WriteAttributeString("ProjectName", _Project.ProjectName);
            xmlWriter.WriteAttributeString("Author", _Project.Author);
            xmlWriter.WriteAttributeString("StartMsec", _BitArrayTimeStamps[0].ToString());
            xmlWriter.WriteAttributeString("EndMsec", _BitArrayTimeStamps[_BitArrayTimeStamps.Count - 1].ToString());

            // Quoted separators make the date and time layout literal, so it does not depend on
            // the current culture's separators.
            xmlWriter.WriteAttributeString("StartDate", _LogStartDateTime.Date.ToString("yyyy'/'MM'/'dd"));
            xmlWriter.WriteAttributeString("StartTime", _LogStartDateTime.TimeOfDay.ToString(@"hh':'mm':'ss'.'fff"));

            xmlWriter.WriteAttributeString("EndDate", _LogEndDateTime.Date.ToString("yyyy'/'MM'/'dd"));
            xmlWriter.WriteAttributeString("EndTime", _LogEndDateTime.TimeOfDay.ToString(@"hh':'mm':'ss'.'fff"));
            xmlWriter.WriteAttributeString("TotalGroups", totalTraces.ToString());

            #region SC Channel
            // The System group is always written first and always visible, even when its lockout
            // trace is collapsed.
            xmlWriter.WriteStartElement("TraceGroup");
            xmlWriter.WriteAttributeString("TextID", "System");
            xmlWriter.WriteAttributeString("TotalTraces", "1");
            xmlWriter.WriteAttributeString("Visibility", "Visible");

            GenerateBannerScopeTraceLockoutStates(xmlWriter);
            xmlWriter.WriteEndElement();
            #endregion

            #region Contributors
            string visibility;
            foreach (BitIndexedEntry entry in _Project.BitIndexes.BitIndexedEntries)
            {
                visibility = "Visible";

                // A safety output that is not used has its group collapsed, and every other
                // entry's group is visible.
                if (entry.Element is SafetyOutput)
                {
                    if (! ((SafetyOutput)entry.Element).IsUsed)
                    {
                        visibility = "Collapsed";
                    }
                }

                xmlWriter.WriteStartElement("TraceGroup");
                xmlWriter.WriteAttributeString("TextID", entry.Element.FullName);
                xmlWriter.WriteAttributeString("TypeID", entry.Element.Type.ToString());
                xmlWriter.WriteAttributeString("BitIndex", entry.BitIndex.ToString());
                xmlWriter.WriteAttributeString("TotalTraces", "5");
                xmlWriter.WriteAttributeString("Visibility", visibility);

                // Blocks list the fault plane third and other elements list it last. Only the
                // order of the Trace elements differs between the two branches.
                if (entry.Element is Block)
                {
                    GenerateBannerScopeTraceElement(xmlWriter, entry, BitArrayData.BIT_ARRAY_ID_CONTROL);
                    GenerateBannerScopeTraceElement(xmlWriter, entry, BitArrayData.BIT_ARRAY_ID_LIVE);
                    GenerateBannerScopeTraceElement(xmlWriter, entry, BitArrayData.BIT_ARRAY_ID_ALTERNATE0);
                    GenerateBannerScopeTraceElement(xmlWriter, entry, BitArrayData.BIT_ARRAY_ID_ALTERNATE1);
                    GenerateBannerScopeTraceElement(xmlWriter, entry, BitArrayData.BIT_ARRAY_ID_ALTERNATE2);
                    GenerateBannerScopeTraceElement(xmlWriter, entry, BitArrayData.BIT_ARRAY_ID_ALTERNATE3);
                }
                else
                {
                    GenerateBannerScopeTraceElement(xmlWriter, entry, BitArrayData.BIT_ARRAY_ID_CONTROL);
                    GenerateBannerScopeTraceElement(xmlWriter, entry, BitArrayData.BIT_ARRAY_ID_LIVE);
                    GenerateBannerScopeTraceElement(xmlWriter, entry, BitArrayData.BIT_ARRAY_ID_ALTERNATE1);
                    GenerateBannerScopeTraceElement(xmlWriter, entry, BitArrayData.BIT_ARRAY_ID_ALTERNATE2);
                    GenerateBannerScopeTraceElement(xmlWriter, entry, BitArrayData.BIT_ARRAY_ID_ALTERNATE3);
                    GenerateBannerScopeTraceElement(xmlWriter, entry, BitArrayData.BIT_ARRAY_ID_ALTERNATE0);
                }

                xmlWriter.WriteEndElement();
            }
            #endregion

            #region Status Outputs
            // The status output group is written only when the project has status outputs,
            // matching the group count written above.
            if (_Project.StatusOutputs.Count > 0)
            {
                xmlWriter.WriteStartElement("TraceGroup");
                xmlWriter.WriteAttributeString("TextID", "Status Outputs");
                xmlWriter.WriteAttributeString("TotalTraces", _Project.StatusOutputs.Count.ToString());
                xmlWriter.WriteAttributeString("Visibility", "Visible");

                for (int i = 0; i < _Project.StatusOutputs.Count; i++)
                {
                    GenerateBannerScopeTraceStatusOutput(xmlWriter, i);
                }
                xmlWriter.WriteEndElement();
            }
            #endregion


            xmlWriter.WriteEndElement();
            // Closing the XmlWriter flushes it. With CloseOutput left at its default of false, the
            // memory stream stays open for the caller and is positioned at its end.
            xmlWriter.Close();


            return memoryStream;
        }

        #endregion

        #region Properties

        /// <summary>
        /// A read-only view lets callers observe the trackers without adding or removing any.
        /// </summary>
        public ReadOnlyBulkObservableCollection<SafetyOutputTracker> SafetyOutputTrackers
        {
            get
            {
                return _SafetyOutputTrackers.AsReadOnly(); 
            }
        }

        /// <summary>
        /// Returns the controller time of the latest bit-array sample, which is stored before any
        /// edge handling in that call.
        /// </summary>
        public ulong ControllerElapsedMsec
        {
            get
            {
                return _ControllerElapsedMsec;
            }
        }

        /// <summary>
        /// _LogTimingData is the requested state. _LogTimingDataActive turns true on the first
        /// sample after logging is requested, which is when the start time and the first lockout
        /// entry are set.
        /// </summary>
        protected bool _LogTimingData;
        protected bool _LogTimingDataActive;

        public bool LogTimingData
        {
            get
            {
                return _LogTimingData;

            }
            set
            {
                // Turning logging on clears the timestamp, bit-array and status-output logs for a
                // fresh capture. Either direction clears the active flag, so the next sample
                // starts timing again. Turning logging off keeps the logs for the renderers.
                if (_LogTimingData != value)
                {
                    if (value)
                    {
                        //clean start
                        _BitArrayTimeStamps.Clear();
                        _BitArrayDataLog.Clear();
                        _StatusOutputsDataLog.Clear();
                    }
                    _LogTimingDataActive = false;
                    _LogTimingData = value;
                }
            }
        } 	
	
        /// <summary>
        /// Holds the controller time of the last uptime event. It starts at 0, so the first sample
        /// at or above the interval reports.
        /// </summary>
        protected ulong _PreviousElapsedMsec;
        #endregion

        #region Local Init'd
        protected void FireEvent_StateChangedElement(
            Base targetElement,
            OperatingStateType targetState,
            bool bitStateControl,
            bool bitStateLive,
            bool bitStateFault,
            bool bitStateAlternate1,
            bool bitStateAlternate2,
            bool bitStateAlternate3)
        {
            // The handler is copied to a local once, so an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            EventHandler<StateChangedElementEventArgs> theEvent = this.StateChangedElement;
            if (theEvent != null)
            {
                theEvent(
                    this, new StateChangedElementEventArgs(
                    targetElement,
                    targetState,
                    bitStateControl,
                    bitStateLive,
                    bitStateFault,
                    bitStateAlternate1,
                    bitStateAlternate2,
                    bitStateAlternate3));
            }
        }

        /// <summary>
        /// The connection list is passed by reference, so handlers receive the point's own list
        /// instance.
        /// </summary>
        protected void FireEvent_StateChangedConnections(
            List<Functional.Connection> targetConnections,
            OperatingStateType targetState)
        {
            EventHandler<StateChangedConnectionsEventArgs> theEvent = StateChangedConnections;
            if (theEvent != null)
            {
                theEvent(
                    this,
                    new StateChangedConnectionsEventArgs(targetConnections, targetState));
            }
        }

        /// <summary>
        /// Called only when the control mode actually changes, after _ControlMode has been updated.
        /// </summary>
        protected void FireEvent_StateChangedControlMode(ControlModeType controlMode)
        {
            EventHandler<StateChangedControlModeEventArgs> theEvent = this.StateChangedControlMode;
            if (theEvent != null)
            {
                theEvent(
                    this,
                    new StateChangedControlModeEventArgs(controlMode));
            }
        }

        /// <summary>
        /// Raised from the bit-array UpdateMonitor with the raw controller time, at the interval
        /// set by UP_TIME_UPDATE_INTERVAL_MSEC.
        /// </summary>
        protected void FireEvent_StateChangedUpTime(ulong controllerElapsedMsec)
        {
            if (StateChangedUpTime != null)
            {
                StateChangedUpTime(
                    this,
                    new StateChangedUpTimeEventArgs(controllerElapsedMsec));
            }
        }

        /// <summary>
        /// Handlers receive the monitor's stored list, which the next firing clears and refills.
        /// </summary>
        protected void FireEvent_StateChangedLockoutLogRecords(
            List<FaultLogRecord> lockoutLogRecords)
        {
            EventHandler<StateChangedLockoutLogRecordsEventArgs> theEvent =
                this.StateChangedLockoutLogRecords;
            if (theEvent != null)
            {
                theEvent(
                    this,
                    new StateChangedLockoutLogRecordsEventArgs(lockoutLogRecords));
            }

            // Set even when no handler is attached, so records that arrive with no subscriber
            // still count as reported.
            _LockoutLogsEventFired = true;
        }

        /// <summary>
        /// The Isd helpers all copy the handler to a local before invoking it and pass their
        /// arguments through unchanged.
        /// </summary>
        protected void FireEvent_StateChangedIsdChannels(IsdChannelInfo[] infos)
        {
            EventHandler<StateChangedIsdChannelsEventArgs> theEvent =
                this.StateChangedIsdChannels;
            if (theEvent != null)
            {
                theEvent(
                    this,
                    new StateChangedIsdChannelsEventArgs(infos));
            }
        }

        protected void FireEvent_StateChangedIsdChannels4(IsdChannelInfo[] infos, int channelReceived)
        {
            EventHandler<StateChangedIsdChannels4EventArgs> theEvent =
                this.StateChangedIsdChannels4;
            if (theEvent != null)
            {
                theEvent(
                    this,
                    new StateChangedIsdChannels4EventArgs(infos, channelReceived));
            }
        }

        protected void FireEvent_StateChangedIsdChainInfo(IsdChainInfo info)
        {
            EventHandler<StateChangedIsdChainInfoEventArgs> theEvent =
                this.StateChangedIsdChainInfo;
            if (theEvent != null)
            {
                theEvent(
                    this,
                    new StateChangedIsdChainInfoEventArgs(info));
            }
        }

        protected void FireEvent_StateChangedIsdDevice(IsdDeviceInfo info)
        {
            EventHandler<StateChangedIsdDeviceEventArgs> theEvent =
                this.StateChangedIsdDevice;
            if (theEvent != null)
            {
                theEvent(
                    this,
                    new StateChangedIsdDeviceEventArgs(info));
            }
        }

        /// <summary>
        /// moduleIndex is passed through as given. Injected output terminals pass the module slot
        /// number, and debounced terminals pass a module list index.
        /// </summary>
        protected void FireEvent_StateChangedTerminals(
            Module module,
            int moduleIndex,
            List<TerminalState> terminalStates)
        {
            EventHandler<StateChangedTerminalsEventArgs> theEvent = this.StateChangedTerminals;
            if (theEvent != null)
            {
                theEvent(
                    this,
                    new StateChangedTerminalsEventArgs(module, moduleIndex, terminalStates));
            }
        }

        /// <summary>
        /// This should not be used for a FPGA based implementation - you can
        /// have issues numerically with the RPC mechanism
        /// </summary> 
        /// <param name="element"></param>
        /// <param name="time"></param>
        /// <param name="timerType"></param>
        protected void FireEvent_StateChangedTimer(Base element, int time, ElementTimerType timerType)
        {
            // Each call wraps the element, the time and the timer type in a new ElementTimer.
            if (StateChangedTimer != null)
            {
                StateChangedTimer(
                    this,
                    new StateChangedTimerEventArgs(new ElementTimer(element, time, timerType)));
            }
        }
        #endregion
    }
}
