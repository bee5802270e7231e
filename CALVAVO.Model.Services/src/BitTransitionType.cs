namespace CALVAVO.Model.Services
{
    /// <summary>
    /// How one bit moved between two samples.
    /// </summary>
    public enum BitTransitionType
    {
        BIT_SAME_OFF,
        BIT_SAME_ON,
        BIT_CHANGED_OFF,
        BIT_CHANGED_ON
    }
}
