namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// How a TCP connection carries frames. Command (PlainText, UPPER_ENCRYPT) is the plain TCP
    /// command stream of TCPClient; the LOWER_ types run over TLS through TLSClient, and only the
    /// _VALIDATE_ONLY types validate the server certificate. Serial ports use None.
    /// </summary>
    public enum TCPStreamType
    {
        None = 0,
        Command,
        PlainText = Command,
        UPPER_ENCRYPT = Command,
        LOWER_RAW,
        LOWER_ENCRYPT,
        LOWER_ENCRYPT_VALIDATE_ONLY,
        LOWER_SERVER_VALIDATE_ONLY
    }
}
