using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Enum of the node directions
    /// </summary>
    public enum NodeDirection
    {
        /// <summary>
        /// INPUT is 0 and the default.
        /// </summary>
        INPUT, 
        OUTPUT
    }
}
