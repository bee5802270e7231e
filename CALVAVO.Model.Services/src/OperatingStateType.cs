namespace CALVAVO.Model.Services
{
    /// <summary>
    /// The state an element or connection is drawn in while monitoring. Spellings the callers use
    /// for one state share its value.
    /// </summary>
    public enum OperatingStateType
    {
        OFF,
        Off = OFF,
        ON,
        On = ON,
        FAULT,
        Fault = FAULT,
        STARTUP,
        Startup = STARTUP,
        LIVE,
        Live = LIVE
    }
}
