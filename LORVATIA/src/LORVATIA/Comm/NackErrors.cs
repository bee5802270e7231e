namespace LORVATIA.Comm
{
    /// <summary>
    /// This is the matrix enumeration point for the Negative Acknowledge NACK Error Response:<para/>
    /// 0 - Unspecified Response<para/>
    /// 1 - Packet Timeout<para/>
    /// 2 - Incorrect Checksum<para/>
    /// 3 - Illegal Checksum
    /// </summary>
    public enum NackErrors
    {
        /// <summary>
        /// The values must match the error codes the controller sends, so they must not be
        /// renumbered.
        /// </summary>
        Unspecified = 0,

        PacketTimeout = 1,

        IncorrectChecksum = 2,

        IllegalChecksum = 3,
    }
}
