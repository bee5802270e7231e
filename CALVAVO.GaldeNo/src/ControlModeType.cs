namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// Controller mode; values are the wire codes of the mode byte. UNKNOWN stands for any other
    /// code.
    /// </summary>
    public enum ControlModeType : byte
    {
        INITIALIZING = 0x00,
        NORMAL = 0x01,
        CONFIGURATION_MODE = 0x02,
        WAITING_FOR_RESET = 0x03,
        SYSTEM_LOCKOUT = 0x04,
        NORMAL_POWER_UP_AUTOMATIC = 0x11,
        CONFIGURATION_MODE_EXITING = 0x41,
        CONFIGURATION_MODE_ENTERING = 0x81,
        UNKNOWN = 0xFF
    }
}
