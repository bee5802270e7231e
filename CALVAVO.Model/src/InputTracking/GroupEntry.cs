/*
 * Pairs a status output element with the input it tracks, for use in input tracking groups. The
 * constructor rejects null arguments and any status output that is not one of the three
 * track-input-group types, and the pair cannot be changed afterwards.
 */
using CALVAVO.Model.Element;

namespace CALVAVO.Model.InputTracking
{
    /// <summary>
    /// Input Tracking Group Entry
    /// </summary>
    public class GroupEntry
    {
        private readonly Base _StatusOutput;
        private readonly CALVAVO.Model.Element.Input _TrackedInput;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="statusOutput">StatusOutput</param>
        /// <param name="trackedInput">trackedInput</param>
        public GroupEntry(Base statusOutput, CALVAVO.Model.Element.Input trackedInput)
        {
            if (statusOutput == null)
            {
                throw new System.ArgumentNullException("statusOutput");
            }
            if (trackedInput == null)
            {
                throw new System.ArgumentNullException("trackedInput");
            }

            // Only the GROUP1, GROUP2 and GROUP3 track-input status output types are accepted; any
            // other element type raises a plain Exception rather than an argument exception.
            if (((statusOutput.Type != CALVAVO.Model.ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP1) &&
                 (statusOutput.Type != CALVAVO.Model.ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP2) &&
                 (statusOutput.Type != CALVAVO.Model.ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP3)))
            {
                throw new System.Exception("Invalid status output type");
            }

            _StatusOutput = statusOutput;
            _TrackedInput = trackedInput;
        }

        /// <summary>
        /// Status output
        /// </summary>
        public Base StatusOutput
        {
            get
            {
                return _StatusOutput;
            }
        }

        /// <summary>
        /// TrackedInput
        /// </summary>
        public CALVAVO.Model.Element.Input TrackedInput
        {
            get
            {
                return _TrackedInput;
            }
        }
    }
}
