namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// Parameter byte of the ResetMicros command.
    /// </summary>
    public enum MicrosResetType : byte
    {
        SDM_RESTART = 1,
        SHOW_STARTUP_SCREEN = 2
    }
}
