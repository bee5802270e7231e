using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Enum of the routing statuses
    /// </summary>
    public enum RoutingStatus
    {
        /// <summary>
        /// VALID is 0 and the default; every other member is an invalid state.
        /// </summary>
        VALID,
        INVALID_MISSING_INPUTS,
        INVALID_MISSING_OUTPUTS,
        /// <summary>
        /// This member covers both missing inputs and missing outputs, separate from the two single
        /// cases.
        /// </summary>
        INVALID_MISSING_INPUTS_AND_OUTPUTS,
        INVALID_CYCLE_DETECTED
    }
}
