/*
 * Records why one output bit is off: a primary cause plus an ordered list of contributing causes,
 * replaced together by UpdateOffCauses or reset by ClearOffCauses. Each method raises Updated only
 * when the stored values change, so subscribers can treat the event as a change notice. A set
 * created disabled keeps SAFETY_OUTPUT_OUTPUT_NOT_CONFIGURED as its primary cause, because both
 * mutators throw for it.
 */
using System;
using System.Collections.Generic;
using CALVAVO.Model.Element;

namespace CALVAVO.Model.Services
{
    public class OffCauseSet
    {
        private readonly Base _Element;
        private readonly int _BitIndex;
        private readonly bool _IsEnabled;
        public event EventHandler<EventArgs> Updated;

        /// <summary>
        /// Enabled sets start as SAFETY_OUTPUT_OFF until the first clear or update.
        /// </summary>
        private OffCauseType _PrimaryOffCause = OffCauseType.SAFETY_OUTPUT_OFF;
        private List<OffCause> _ContributingOffCauses = new List<OffCause>();

        public OffCauseSet(Base element, int bitIndex, bool isEnabled)
        {
            if (element == null)
            {
                throw new ArgumentNullException("safetyOutput");
            }

            // Bit indexes are one-based: 0 and anything above MAXIMUM_BIT_INDEXER_BIT_INDEX are
            // rejected.
            if (bitIndex < 1 || bitIndex > Constants.MAXIMUM_BIT_INDEXER_BIT_INDEX)
            {
                throw new ArgumentOutOfRangeException("bitIndex");
            }

            _Element = element;
            _BitIndex = bitIndex;
            _IsEnabled = isEnabled;

            if (!_IsEnabled)
            {
                _PrimaryOffCause = OffCauseType.SAFETY_OUTPUT_OUTPUT_NOT_CONFIGURED;
            }
        }

        public void ClearOffCauses()
        {
            // Collects whether either part changed so at most one Updated event is raised.
            bool raiseEvent = false;

            if (!_IsEnabled)
            {
                throw new System.Exception("Attempt to clear off causes for disabled output");
            }

            if (_PrimaryOffCause != OffCauseType.SAFETY_OUTPUT_ON)
            {
                // Clearing reports the output as on with no contributing causes.
                _PrimaryOffCause = OffCauseType.SAFETY_OUTPUT_ON;
                raiseEvent = true;
            }
            if (_ContributingOffCauses.Count > 0)
            {
                _ContributingOffCauses.Clear();
                raiseEvent = true;
            }
            if (raiseEvent)
            {
                var handler = Updated;
                if (handler != null)
                {
                    handler(this, new EventArgs());
                }
            }
        }

        public void UpdateOffCauses(OffCauseType primaryOffCause, List<OffCause> contributingOffCauses)
        {
            if (contributingOffCauses == null)
            {
                throw new ArgumentNullException("offCauses");
            }

            if (!_IsEnabled)
            {
                throw new System.Exception("Attempt to update off causes when not enabled");
            }
            // The handler is captured once and reused by both raise points below.
            EventHandler<EventArgs> handler = Updated;

            // Lists are compared pairwise with DoesMatch in order, so the same causes in a
            // different order count as a change and are stored again.
            if (_ContributingOffCauses.Count == contributingOffCauses.Count)
            {
                bool same = true;

                for (int i = 0; i < _ContributingOffCauses.Count; i++)
                {
                    if(!_ContributingOffCauses[i].DoesMatch(contributingOffCauses[i]))
                    {
                        same = false;
                        break;
                    }
                }

                if (same
                    && _PrimaryOffCause == primaryOffCause)
                {
                    return;
                }

            }
            // Going from some contributing causes to none clears the list and notifies, keeping
            // the new primary cause.
            if (_ContributingOffCauses.Count > 0
                && contributingOffCauses.Count <= 0)
            {
                _PrimaryOffCause = primaryOffCause;
                _ContributingOffCauses.Clear();
                if (handler != null)
                {
                    handler(this, new EventArgs());
                }
                return;
            }

            _PrimaryOffCause = primaryOffCause;
            _ContributingOffCauses.Clear();
            // AddRange copies the elements into the owned list, so later changes to the caller's
            // list do not alter this set; the OffCause objects themselves are shared.
            _ContributingOffCauses.AddRange(contributingOffCauses);
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        public Base Element
        {
            get { return _Element; }
        }

        public int BitIndex
        {
            get { return _BitIndex; }
        }

        public bool IsEnabled
        {
            get { return _IsEnabled; }
        }

        public OffCauseType PrimaryOffCause
        {
            get { return _PrimaryOffCause; }
        }

        public List<OffCause> ContributingOffCauses
        {
            // Returns the internal list itself, not a copy.
            get { return _ContributingOffCauses; }
        }
    }
}
