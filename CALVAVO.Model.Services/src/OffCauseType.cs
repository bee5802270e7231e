namespace CALVAVO.Model.Services
{
    /// <summary>
    /// Why a safety output is off; each name has an OFFCAUSETYPE_ text key.
    /// </summary>
    public enum OffCauseType
    {
        SAFETY_OUTPUT_OFF,
        SAFETY_OUTPUT_ON,
        SAFETY_OUTPUT_OUTPUT_NOT_CONFIGURED
    }
}
