namespace CALVAVO.Model
{
    /// <summary>
    /// Enum of the different device communication statuses
    /// </summary>
    public enum CommunicationStatus
    {
        /// <summary>
        /// The values are explicit, so members can be reordered without renumbering; Unknown is -1,
        /// which leaves 0 for Initizating.
        /// </summary>
        Unknown = -1,
        Initizating = 0,
        Running = 1,
        System_Reseting = 2,
        Firmware_Updating = 3,
        Message_Exception = 4
    }
}
