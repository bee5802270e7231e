using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Enum of the different muting modes
    /// </summary>
    public enum MutingModeType
    {
        /// <summary>
        /// EXIT is 0 and the default muting mode.
        /// </summary>
        EXIT,
        ONE_PAIR,
        TWO_PAIR,
        TWO_PAIR_DIRECTIONAL,
        ONE_PAIR_ROBOTICS
    }
}
