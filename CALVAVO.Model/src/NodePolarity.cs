using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Enum of the different node polarities
    /// </summary>
    public enum NodePolarity
    {
        /// <summary>
        /// None is 0 and the default; it is separate from Normal.
        /// </summary>
        None,
        Normal,
        Inverted
    }
}
