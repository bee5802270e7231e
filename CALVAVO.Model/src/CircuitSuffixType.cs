namespace CALVAVO.Model
{
  /// <summary>
  /// NONE, the default value 0, corresponds to the xxxS connector.
  /// </summary>
  public enum CircuitSuffixType
  {
    /// <summary>
    /// xxxS connector
    /// </summary>
    NONE,

    /// <summary>
    /// xxxC connector
    /// </summary>
    CATEGORY_3,

    /// <summary>
    /// xxxF connector
    /// </summary>
    CATEGORY_4
  }
}
