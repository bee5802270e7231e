using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Enum of the communication state of PCI
    /// </summary>
    public enum PciConnectionState
    {
        /// <summary>
        /// The values are explicit and run from -2 to 5; states below 0 mean there is no usable
        /// connection.
        /// </summary>
        Manual = -2,
        Not_Found = -1,
        Initializing = 0,
        Available = 1,
        /// <summary>
        /// USB and Network are separate members, so a check for a live link has to test both.
        /// </summary>
        USB = 2,
        Network = 3,
        Network_Access_Off = 4,
        Rebooting = 5,
        /// <summary>
        /// Discovery states the controller list treats as not connectable; they continue the numbering after 5.
        /// </summary>
        DisabledInEngineering,
        ReleasePciFail
    }
}
