namespace CALVAVO.Model.Services
{
    /// <summary>
    /// The state a safety output tracker shows for the output and for each input behind it; each
    /// name has a TRACKERSTATETYPE_ text key.
    /// </summary>
    public enum TrackerStateType
    {
        NOT_USED,
        FAULT,
        INPUT_ACTIVE,
        INPUT_INACTIVE,
        INPUT_STOP,
        INPUT_READY,
        INPUT_RUN,
        INPUT_MUTED,
        INPUT_BYPASSED,
        INPUT_CYCLE,
        INPUT_OPEN,
        INPUT_CLOSED,
        SAFETY_OUTPUT_ON,
        SAFETY_OUTPUT_OFF,
        SAFETY_OUTPUT_ON_DELAY_PENDING,
        SAFETY_OUTPUT_OFF_DELAY_PENDING
    }
}
