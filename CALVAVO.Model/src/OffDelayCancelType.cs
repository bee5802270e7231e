using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Enum of the different ways a off delay can be cancelled
    /// </summary>
    public enum OffDelayCancelType
    {
        /// <summary>
        /// DO_NOT_CANCEL is 0 and the default.
        /// </summary>
        DO_NOT_CANCEL,
        CONTROL_INPUT_CANCELS,
        CANCEL_DELAY_NODE_CANCELS
    }
}
