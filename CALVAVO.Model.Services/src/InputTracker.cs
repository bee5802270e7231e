/*
 * Tracks the displayed state of one input element in two stages: callers stage a pending state and
 * an override state, then LatchNewState merges them into InputState. Only a change to the latched
 * value raises PropertyChanged, so staging alone notifies nobody. Reading InputState translates
 * INPUT_RUN and INPUT_STOP into wording that fits the element. Two-hand controls, muting pairs,
 * bypass switches and the reset, mute-enable and cancel-off-delay interfaces get active/inactive,
 * and external device monitoring gets closed/open, while the stored value stays generic.
 */
using System.ComponentModel;
using System;
using CALVAVO.Model.Element;
using CALVAVO.Model.SafetyInput;
using CALVAVO.Model.NonSafetyInput;

namespace CALVAVO.Model.Services
{
    public class InputTracker : INotifyPropertyChanged
    {
        private readonly Base _Element;
        /// <summary>
        /// Holds the raw latched state; the public getter may report a translated value instead.
        /// </summary>
        private TrackerStateType _InputState = TrackerStateType.INPUT_STOP;
        /// <summary>
        /// Staged value read only by LatchNewState; like the override it starts at INPUT_STOP
        /// whatever initial state the constructor receives.
        /// </summary>
        private TrackerStateType _PendingState = TrackerStateType.INPUT_STOP;
        private TrackerStateType _OverrideState = TrackerStateType.INPUT_STOP;

        public InputTracker(Base element, TrackerStateType inputState)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            _Element = element;
            // Sets the field directly, so construction raises no PropertyChanged event.
            _InputState = inputState;
        }

        /// <summary>
        /// Uses the tracker's 'Pending' and 'Override' states to determine the actual input state.
        /// </summary>
        public void LatchNewState()
        {
            // A fault in either source wins, so an override of FAULT shows FAULT whatever the
            // pending state is.
            if (_PendingState == TrackerStateType.FAULT
                || _OverrideState == TrackerStateType.FAULT)
            {
                InputState = TrackerStateType.FAULT;
            }
            else
            {
                // The override wins only in certain pairings. For example, override INPUT_READY
                // with pending INPUT_STOP yields INPUT_READY, but with pending INPUT_RUN yields
                // INPUT_RUN; override INPUT_CYCLE replaces only a pending INPUT_RUN.
                switch (_OverrideState)
                {
                    case TrackerStateType.INPUT_READY:
                        if (_PendingState == TrackerStateType.INPUT_STOP)
                        {
                            InputState = _OverrideState;
                        }
                        else
                        {
                            InputState = _PendingState;
                        }
                        break;

                    case TrackerStateType.INPUT_CYCLE:
                        if (_PendingState == TrackerStateType.INPUT_RUN)
                        {
                            InputState = _OverrideState;
                        }
                        else
                        {
                            InputState = _PendingState;
                        }
                        break;

                    // Muted and bypassed overrides replace any non-fault pending state.
                    case TrackerStateType.INPUT_MUTED:
                    case TrackerStateType.INPUT_BYPASSED:
                        InputState = _OverrideState;
                        break;

                    // Any other override, including the INPUT_STOP left by a reset, leaves the
                    // pending state in force.
                    default:
                        InputState = _PendingState;
                        break;
                }
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        public Base Element
        {
            get { return _Element; }
        }

        public TrackerStateType PendingState
        {
            get
            {
                return _PendingState;
            }

            set
            {
                // Setters only store the staged value and raise no event; the visible state
                // changes at the next LatchNewState.
                if (_PendingState != value)
                {
                    _PendingState = value;
                }
            }
        }

        public TrackerStateType OverrideState
        {
            get
            {
                return _OverrideState;
            }

            set
            {
                if (_OverrideState != value)
                {
                    _OverrideState = value;
                }
            }
        }

        public TrackerStateType InputState
        {
            get
            {
                // Mapping applies only to INPUT_RUN and INPUT_STOP; any other state, or an element
                // of another type, is returned unchanged. An element matching both type lists gets
                // the active/inactive form because that test runs first.
                if (_InputState == TrackerStateType.INPUT_RUN)
                {
                    if (_Element is TwoHandControl
                        || _Element is MutingSensorPair
                        || _Element is BypassSwitch
                        || _Element is IManualReset
                        || _Element is IMuteEnable
                        || _Element is ICancelOffDelay)
                    {
                        return TrackerStateType.INPUT_ACTIVE;
                    }
                    else if (_Element is ExternalDeviceMonitoring)
                    {
                        return TrackerStateType.INPUT_CLOSED;
                    }
                }
                else if (_InputState == TrackerStateType.INPUT_STOP)
                {
                    if (_Element is TwoHandControl
                        || _Element is MutingSensorPair
                        || _Element is BypassSwitch
                        || _Element is IManualReset
                        || _Element is IMuteEnable
                        || _Element is ICancelOffDelay)
                    {
                        return TrackerStateType.INPUT_INACTIVE;
                    }
                    else if (_Element is ExternalDeviceMonitoring)
                    {
                        return TrackerStateType.INPUT_OPEN;
                    }
                }

                return _InputState;
            }

            private set
            {
                // Compares against the raw field, so the event fires on a change of stored state;
                // a listener reading InputState then sees the translated form.
                if (_InputState != value)
                {
                    _InputState = value;
                    var handler = PropertyChanged;
                    if (handler != null)
                    {
                        handler(this, new PropertyChangedEventArgs("InputState"));
                    }
                }
            }
        }
    }
}
