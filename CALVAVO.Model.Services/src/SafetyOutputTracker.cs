/*
 * Holds the state of one safety output bit together with trackers for the inputs that feed it.
 * Callers stage input values through SetInputPendingState and SetInputOverrideState, which find
 * the tracker by element. They then call LatchAllInputStates so each tracker computes its
 * InputState. ResetAllInputLatches returns the staged values to INPUT_STOP but changes nothing
 * visible until the next latch. OutputState is set from outside and raises PropertyChanged on
 * change; a disabled output starts as NOT_USED.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using CALVAVO.Common.Collections;
using CALVAVO.Model.Element;

namespace CALVAVO.Model.Services
{
    public class SafetyOutputTracker : INotifyPropertyChanged
    {
        private readonly SafetyOutput _SafetyOutput;
        private readonly int _BitIndex;
        private readonly bool _IsEnabled;
        private TrackerStateType _OutputState = TrackerStateType.SAFETY_OUTPUT_OFF;
        /// <summary>
        /// Filled once in the constructor; callers see only the read-only view.
        /// </summary>
        private readonly BulkObservableCollection<InputTracker> _InputTrackers = new BulkObservableCollection<InputTracker>();

        public SafetyOutputTracker(SafetyOutput safetyOutput, int bitIndex, bool isEnabled, List<InputTracker> inputTrackers)
        {
            if (safetyOutput == null)
            {
                throw new ArgumentNullException("safetyOutput");
            }

            if (bitIndex < 1 || bitIndex > Constants.MAXIMUM_BIT_INDEXER_BIT_INDEX)
            {
                throw new ArgumentOutOfRangeException("bitIndex");
            }

            if (inputTrackers == null)
            {
                throw new ArgumentNullException("inputTrackers");
            }

            _SafetyOutput = safetyOutput;
            _BitIndex = bitIndex;
            _IsEnabled = isEnabled;

            if (!_IsEnabled)
            {
                _OutputState = TrackerStateType.NOT_USED;
            }

            // Copies the trackers one by one, so later changes to the caller's list do not reach
            // this collection.
            foreach (InputTracker it in inputTrackers)
            {
                _InputTrackers.Add(it);
            }
        }

        public void ResetAllInputLatches()
        {
            foreach (InputTracker it in _InputTrackers)
            {
                // With both staged values at INPUT_STOP, a latch with no new staging yields
                // INPUT_STOP for every tracker.
                it.PendingState = TrackerStateType.INPUT_STOP;
                it.OverrideState = TrackerStateType.INPUT_STOP;
            }
        }

        /// <summary>
        /// Tells all InputTrackers to latch their pending states and determine the input state.
        /// </summary>
        public void LatchAllInputStates()
        {
            foreach (InputTracker it in _InputTrackers)
            {
                it.LatchNewState();
            }
        }

        public void SetInputPendingState(Base element, TrackerStateType newPendingState)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            foreach (InputTracker it in _InputTrackers)
            {
                // Trackers are matched with ==; only the first match is updated, and an element
                // with no tracker is ignored without error.
                if (it.Element == element)
                {
                    it.PendingState = newPendingState;
                    break;
                }
            }
        }

        public void SetInputOverrideState(Base element, TrackerStateType newOverrideState)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            foreach (InputTracker it in _InputTrackers)
            {
                if (it.Element == element)
                {
                    it.OverrideState = newOverrideState;
                    break;
                }
            }
        }

        public SafetyOutput SafetyOutput
        {
            get { return _SafetyOutput; }
        }

        public int BitIndex
        {
            get { return _BitIndex; }
        }

        public bool IsEnabled
        {
            get { return _IsEnabled; }
        }

        public ReadOnlyBulkObservableCollection<InputTracker> InputTrackers
        {
            // Callers cannot add or remove trackers through this view, though the trackers in it
            // can still be staged and latched.
            get { return _InputTrackers.AsReadOnly(); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsSingleChannel
        {
            get
            {
                // True only for a solid-state output wired with exactly one terminal; relay
                // outputs and multi-terminal circuits report false.
                return _SafetyOutput is SolidStateSafetyOutput
                    && _SafetyOutput.Properties.Circuit.TerminalsValue.Count == 1;
            }
        }

        public bool IsRelay
        {
            get
            {
                return _SafetyOutput is RelaySafetyOutput;
            }
        }

        public TrackerStateType OutputState
        {
            get { return _OutputState; }

            set
            {
                // Raises PropertyChanged only on an actual change, so assigning the same state
                // twice notifies once.
                if (value != _OutputState)
                {
                    _OutputState = value;
                    var handler = PropertyChanged;
                    if (handler != null)
                    {
                        handler(this, new PropertyChangedEventArgs("OutputState"));
                    }
                }
            }
        }
    }
}
