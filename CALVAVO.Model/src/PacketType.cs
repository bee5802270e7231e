using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Enum of the packet types
    /// </summary>
    public enum PacketType
    {
        /// <summary>
        /// REQUEST is 0 and the default.
        /// </summary>
        REQUEST,
        REPLY
    }
}
