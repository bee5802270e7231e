
namespace CALVAVO.Model
{
    /// <summary>
    /// Flashing rate enumerator
    /// </summary>
    public enum FlashingRateType
    {
        /// <summary>
        /// NONE is 0 and the default, meaning no flashing.
        /// </summary>
        NONE,
        NORMAL,
        FAST
    }
}
