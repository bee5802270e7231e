
namespace CALVAVO.Model
{
    /// <summary>
    /// Element timer type enumerator
    /// </summary>
    public enum ElementTimerType
    {
        /// <summary>
        /// DEFAULT_TIMER is 0 and the default value.
        /// </summary>
        DEFAULT_TIMER,
        MUTING_TIMER,
        BYPASS_TIMER,
        /// <summary>
        /// The muting reset timer the simulation monitor reads for muting and enabling device
        /// blocks outside the muting start state.
        /// </summary>
        TimerTypeMutingReset
    }
}
