using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Enum of the accessibility of the property
    /// </summary>
    public enum PropertyAccessType
    {
        /// <summary>
        /// USER_BASIC is 0 and the default; INTERNAL is last.
        /// </summary>
        USER_BASIC,
        USER_ADVANCED,
        FUNCTIONAL,
        PROJECT,
        ETHERNET,
        INTERNAL
    }
}
