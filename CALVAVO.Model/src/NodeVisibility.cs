using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Enum of the different visibility states
    /// </summary>
    public enum NodeVisibility
    {
        /// <summary>
        /// Visible is 0 and the default.
        /// </summary>
        Visible,
        Collapsed
    }
}
