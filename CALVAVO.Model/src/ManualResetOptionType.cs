
namespace CALVAVO.Model
{
    /// <summary>
    /// Manual reset option type enumerator
    /// </summary>
    public enum ManualResetOptionType
    {
        /// <summary>
        /// MANUAL_POWER_UP is 0 and the default.
        /// </summary>
        MANUAL_POWER_UP,
        SYSTEM,
        /// <summary>
        /// The TRACK_INPUT_GROUP members match InputTrackingGroupType in order.
        /// </summary>
        TRACK_INPUT_GROUP_1,
        TRACK_INPUT_GROUP_2,
        TRACK_INPUT_GROUP_3
    }
}
