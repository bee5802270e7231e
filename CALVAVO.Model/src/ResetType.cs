using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Enum of the reset types
    /// </summary>
    public enum ResetType
    {
        /// <summary>
        /// RESET_MONITORED is 0 and the default.
        /// </summary>
        RESET_MONITORED,
        RESET_NON_MONITORED
    }
}
