
namespace CALVAVO.Model
{
    /// <summary>
    /// Isd node type enumerator
    /// </summary>
    public enum IsdNodeType
    {
        /// <summary>
        /// NONE is last, not 0, so a default value here is DOOR_SWITCH.
        /// </summary>
        DOOR_SWITCH,
        E_STOP,
        CONNECTION_BOX,
        NONE,
        /// <summary>
        /// Device kinds and chain states the ISD pages show; appended after NONE.
        /// </summary>
        Actuator,
        LightCurtain,
        Other,
        Loading,
        Ready,
        ReadyButNotReported,
        SafetyInput
    }
}
