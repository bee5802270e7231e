/*
 * Wraps a SafetyOutputTracker for display. It copies the tracker's output state into Status and
 * presents each of its input trackers through an OffCauseInputTrackerM wrapper. Status is copied
 * once during construction and again on every property change the tracker raises.
 */
using System.Collections.Generic;
using System.Linq;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model.Element;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Messages;

namespace CALVAVO.ViewModel
{
    public class OffCauseOutputTrackerVM : ViewModelBase
    {
        private readonly SafetyOutputTracker _safetyOutputTracker;

        /// <summary>
        /// SafetyOutput. Never returns null
        /// </summary>
        public SafetyOutput SafetyOutput => _safetyOutputTracker.SafetyOutput;

        public bool IsSingleChannel => _safetyOutputTracker.IsSingleChannel;
        public bool IsRelay => _safetyOutputTracker.IsRelay;

        private TrackerStateType _status;
        public TrackerStateType Status { get => _status; private set => Set(() => Status, ref _status, value); }

        private IEnumerable<OffCauseInputTrackerM> _inputs;
        public IEnumerable<OffCauseInputTrackerM> Inputs { get => _inputs; private set => Set(() => Inputs, ref _inputs, value); }

        public OffCauseOutputTrackerVM(SafetyOutputTracker safetyOutputTracker)
        {
            _safetyOutputTracker = safetyOutputTracker;
            // The LINQ query is deferred, so each enumeration of Inputs reads the tracker's input
            // list at that time and builds new wrapper objects, each with its own subscription.
            Inputs = from o in _safetyOutputTracker.InputTrackers select new OffCauseInputTrackerM(o);

            _safetyOutputTracker.PropertyChangedWeakSubscribe(this, (t, s, e) => t.safetyOutputTracker_Updated(s, e));
            // Called directly once so that Status shows the current output state before any change
            // event arrives. The handler ignores its arguments, so the null arguments are
            // harmless.
            safetyOutputTracker_Updated(null, null);
        }


        /// <summary>
        /// Ignores which property changed and always reads OutputState again.
        /// </summary>
        private void safetyOutputTracker_Updated(object sender, System.EventArgs e)
        {
            Status = _safetyOutputTracker.OutputState;
        }
    }
}
