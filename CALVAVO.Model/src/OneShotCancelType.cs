using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Enum of the different ways a one shot can be cancelled
    /// </summary>
    public enum OneShotCancelType
    {
        /// <summary>
        /// DO_NOT_CANCEL is 0 and the default; the names match the members of OffDelayCancelType.
        /// </summary>
        DO_NOT_CANCEL,
        CANCEL_DELAY_NODE_CANCELS
    }
}
