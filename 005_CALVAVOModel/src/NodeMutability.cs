using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Enum of the different muted states
    /// </summary>
    public enum NodeMutability
    {
        /// <summary>
        /// None is 0 and the default; it is separate from Normal.
        /// </summary>
        None,
        Normal,
        Muted
    }
}
