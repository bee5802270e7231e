using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Enum of the off delay end logic types
    /// </summary>
    public enum OffDelayEndLogicType
    {
        /// <summary>
        /// KEEP_OUTPUT_ON is 0 and the default.
        /// </summary>
        KEEP_OUTPUT_ON,
        TURN_OUTPUT_OFF,
    }
}
