namespace CALVAVO.Device
{
  /// <summary>
  /// Values are implicit and follow declaration order from SC26SI = 0. Inserting or reordering
  /// members shifts every later value, which breaks anything stored or exchanged as a number. New
  /// models should be appended.
  /// </summary>
  public enum ModuleType
  {
    /// <summary>
    /// BASICS without muting override and mechanical bypass (SC10SI)
    /// </summary>
    SC26SI = 0,
   /// <summary>
    /// ADAPTIVE with EDM (SC10SI-D)
    /// </summary>
    SC26SI_D,
    /// <summary>
    /// ADVANCED with ETHERNET (SC10SI-E)
    /// </summary>
    SC26SI_E,
    /// <summary>
    /// ADAPTIVE with EDM and ETHERNET (SC10SI-DE)
    /// </summary>
    SC26SI_DE,
    /// <summary>
    /// PROFESSIONAL with muting override and mechanical bypass(SC10SI-P)
    /// </summary>
    SC26SI_P,
    /// <summary>
    /// PROFESSIONAL with EDM (SC10SI-DP)
    /// </summary>
    SC26SI_DP,
    /// <summary>
    /// BASICS without muting override and mechanical bypass, with redundant independent OSSD's (SC10SIR)
    /// </summary>
    SC26SI_R,
    /// <summary>
    /// ADAPTIVE with EDM and redundant independent OSSD's (SC10SIR-D)
    /// </summary>
    SC26SI_RD,
    /// <summary>
    /// ADVANCED with ETHERNET for diagnostics only (SC10SIR-E)
    /// </summary>
    SC26SI_RE,
    /// <summary>
    /// ADAPTIVE with EDM and ETHERNET for diagnostics only (SC10SIR-DE)
    /// </summary>
    SC26SI_RED,
    /// <summary>
    /// PROFESSIONAL with muting override and mechanical bypass, with redundant independent OSSD's (SC10SIR-P)
    /// </summary>
    SC26SI_RP,
    /// <summary>
    /// PROFESSIONAL with EDM, with redundant independent OSSD's (SC10SIR-DP)
    /// </summary>
    SC26SI_RDP,
    /// <summary>
    /// WINTERIZED EVENT MONITOR WITH ETHET
    /// </summary>
    SC26SI_EVM,
    /// <summary>
    /// BASIC module without muting override and mechanical bypass (XS26SI)
    /// </summary>
    XS26SI,

    /// <summary>
    /// ADAPTIVE with EDM (XS26SI-D)
    /// </summary>
    XS26SI_D,

    /// <summary>
    /// ADVANCED with ETHERNET (XS26SI-E)
    /// </summary>
    XS26SI_E,

    /// <summary>
    /// ADAPTIVE with EDM, with ETHERNET (XS26SI-DE)
    /// </summary>
    XS26SI_DE,

    /// <summary>
    /// ADAPTIVE with EDM, with ETHERNET (XS26SI-DEI)
    /// </summary>
    XS26SI_DEI,

    /// <summary>
    /// PROFESSIONAL with muting override and mechanical bypass (XS26SI-P)
    /// </summary>
    XS26SI_P,

    /// <summary>
    /// PROFESSIONAL with EDM (XS26SI-DP)
    /// </summary>
    XS26SI_DP,

    /// <summary>
    /// BASIC with ethernet enabled
    /// </summary>
    XS8NSI,

    /// <summary>
    /// XS8SI node
    /// </summary>
    XS8SI,

    /// <summary>
    /// XS16SI node
    /// </summary>
    XS16SI,

    /// <summary>
    /// XS2SSO node
    /// </summary>
    XS2SSO,

    /// <summary>
    /// XS4SSO node
    /// </summary>
    XS4SSO,

    /// <summary>
    /// XS1RSO node
    /// </summary>
    XS1RSO,

    /// <summary>
    /// XS2RSO node
    /// </summary>
    XS2RSO,

    /// <summary>
    /// SC10_2ROE
    /// </summary>
    SC10_2ROE,

    /// <summary>
    /// SC10_2RO
    /// </summary>
    SC10_2RO,

    /// <summary>
    /// ETHERCAT
    /// </summary>
    ETHERCAT,
  }
}
