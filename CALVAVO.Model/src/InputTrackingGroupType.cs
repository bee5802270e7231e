using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Enum of the different input tracking group
    /// </summary>
    public enum InputTrackingGroupType
    {
        /// <summary>
        /// The three groups line up with the tracking group members of ManualResetOptionType and
        /// the GROUP1 to GROUP3 status outputs.
        /// </summary>
        INPUT_GROUP_1,
        INPUT_GROUP_2,
        INPUT_GROUP_3
    }
}
