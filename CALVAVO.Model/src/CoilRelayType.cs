using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Coil Relay Type enumerator
    /// </summary>
    public enum CoilRelayType
    {
        /// <summary>
        /// Numbering is implicit and starts at 0 with MANUAL_RESET, so new members go at the end to
        /// keep existing values.
        /// </summary>
        MANUAL_RESET,
        FUNCTION_BLOCK,
        DIRECTIONAL_MUTING,
        THC_FUNCTION_BLOCK,
        THC_MUTING
    }
}
