using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Enum of the field states
    /// </summary>
    public enum FieldStateType
    {
        /// <summary>
        /// NORMAL is 0 and the default; members go from least to most severe.
        /// </summary>
        NORMAL,
        WARNING,
        ERROR
    }
}
