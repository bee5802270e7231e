
namespace CALVAVO.Model
{
    /// <summary>
    /// Power up type enumerator
    /// </summary>
    public enum PowerUpType
    {
        /// <summary>
        /// POWER_UP_NORMAL is 0 and the default.
        /// </summary>
        POWER_UP_NORMAL,
        POWER_UP_AUTOMATIC,
        POWER_UP_MANUAL
    }
}
