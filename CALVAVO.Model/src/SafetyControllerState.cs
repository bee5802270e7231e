namespace CALVAVO.Model
{
    /// <summary>
    /// Values are not consecutive; the higher values appear to be flag bits combined with a base
    /// state, so keep the numbers as they stand.
    /// </summary>
    public enum SafetyControllerState : int
    {
        Init = 0,
        Normal = 1,
        Config = 2,
        Reset_Waiting = 3,
        System_Lockout = 4,
        System_Lockout_Local = 132,
        Normal_Auto_PowerUp = 17,
        Config_Entering = 129,
        Config_Leaving  = 65,
        /// <summary>
        /// A state after which the controller list asks for a hardware reset; it continues the numbering after 65.
        /// </summary>
        PciConnectionLost
    }
}
