using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Enum of the different delay types for a safety output
    /// </summary>
    public enum DelayType
    {
        /// <summary>
        /// NONE is 0 and the default value.
        /// </summary>
        NONE,
        OFF_DELAY,
        ON_DELAY
    }
}
