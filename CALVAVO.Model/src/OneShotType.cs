using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Enum of the different one shot types
    /// </summary>
    public enum OneShotType
    {
        /// <summary>
        /// NORMAL is 0 and the default.
        /// </summary>
        NORMAL,
        HEARTBEAT
    }
}
