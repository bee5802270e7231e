using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Enum of the different ladder cell types
    /// </summary>
    public enum LadderCellType
    {
        /// <summary>
        /// Values are implicit; ELEMENT is last and every member before it is a wiring shape.
        /// </summary>
        TEE_TOP,
        TEE_LEFT,
        TEE_RIGHT,
        ELBOW_LEFT,
        ELBOW_RIGHT,
        LINE_HORIZONTAL,
        LINE_VERTICAL,
        ELEMENT
    }
}
