namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// The link a client uses. NETWORK and Network are other spellings of TCP.
    /// </summary>
    public enum ClientType
    {
        NotSet = 0,
        USB,
        TCP,
        NETWORK = TCP,
        Network = TCP
    }
}
