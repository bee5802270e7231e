using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Enum of the different Safety Controllers
    /// </summary>
    public enum SafetyControllerModel
    {
        /// <summary>
        /// NO_MODULE_TYPE is 0 and the default.
        /// </summary>
        NO_MODULE_TYPE,
        /// <summary>
        /// Base module members come in letter-suffix variants of the same base name.
        /// </summary>
        CALVAVO_2_BASE_MODULE,
        CALVAVO_2D_BASE_MODULE,
        CALVAVO_2E_BASE_MODULE,
        CALVAVO_2DE_BASE_MODULE,
        CALVAVO_2P_BASE_MODULE,
        CALVAVO_2DP_BASE_MODULE,
        /// <summary>
        /// The SC26 variants follow the CALVAVO set, and the R variants follow the plain ones.
        /// </summary>
        SC26_2_BASE_MODULE,
        SC26_2D_BASE_MODULE,
        SC26_2E_BASE_MODULE,
        SC26_2DE_BASE_MODULE,
        SC26_2P_BASE_MODULE,
        SC26_2DP_BASE_MODULE,
        SC26_2R_BASE_MODULE,
        SC26_2RD_BASE_MODULE,
        SC26_2RE_BASE_MODULE,
        SC26_2RDE_BASE_MODULE,
        SC26_2RP_BASE_MODULE,
        SC26_2RDP_BASE_MODULE,
        /// <summary>
        /// Input and output modules sit between the base modules.
        /// </summary>
        XS8NI_INPUT_MODULE,
        XS8SI_INPUT_MODULE,
        XS16SI_INPUT_MODULE,
        XS2SO_OUTPUT_MODULE,
        XS1RO_OUTPUT_MODULE,
        XS2RO_OUTPUT_MODULE,
        XS4SO_OUTPUT_MODULE,
        /// <summary>
        /// Values are implicit, so these later base modules have higher numbers than the expansion
        /// modules; an ordinal range check does not separate base modules from the others.
        /// </summary>
        SC26_2EVM_BASE_MODULE,
        SC10_2RE_BASE_MODULE,
        SC10_2R_BASE_MODULE,
        CALVAVO_2DEI_BASE_MODULE
    }
}
