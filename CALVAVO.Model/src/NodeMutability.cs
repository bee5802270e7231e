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
        Muted,
        /// <summary>
        /// A source that can be neither muted nor unmuted; the XML reader keeps a THC node with
        /// such a source expanded. It has no document text.
        /// </summary>
        Static
    }
}
