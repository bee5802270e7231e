namespace CALVAVO.Model
{
  /// <summary>
  /// Bypass behavior and muting override behavior is not separately configurable. That is, turning on
  /// bypass mode will also cause operator initiated muting override to be suspended, and vice versa.
  /// </summary>
  public enum BypassOverrideModeType
  {
    /// <summary>
    /// Mechanical keys are not present or not used
    /// </summary>
    NONE,

    /// <summary>
    /// Bypass is the dominant behavior:
    /// Bypass Alternative -  This is a mechanical keyswitch or selector switch to enable/disable bypass and can be either momentary or maintained selector switch
    /// If one or more sensors are configured for OPERATOR_MUTING_OVERRIDE, this input is energized and any of the OOR ( Operator muting override ) external devices are turned off then the scanner system will clear the muting overrides and bypass the one or more sensors.
    ///  Note: OOR switches must have an 2 N.C and 2 N.O contacts
    /// </summary>
    BYPASS,

    /// <summary>
    /// Operator/muting-override signalling is the dominant behavior:
    /// Mute Override - This is normally a key-switch or selector to enable muting.
    /// It may also be the data handler's GO signal used to restart production equipment.
    /// This must be in the energized state coincident with the time the operator enables muting override for each OOR sensor.
    /// If one or more systems are in immediate mode, this input is energized and the 26xSI system is not bypassed then the 26xSI modules will enter muting override.
    /// Note: OOR switches must have an 2 N.C and 2 N.O contacts
    /// </summary>
    MUTE_DEPENDENT_OVERRIDE,
    /// <summary>
    /// The override-mode editor leaves this out of the choices; no property offers it.
    /// </summary>
    Invalid
  }
}
