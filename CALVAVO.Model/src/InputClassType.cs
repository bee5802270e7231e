using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Enum of the different class types
    /// </summary>
    public enum InputClassType
    {
        /// <summary>
        /// REGULAR is 0 and the default.
        /// </summary>
        REGULAR,
        RESET
    }
}
