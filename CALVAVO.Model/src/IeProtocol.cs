using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Enum of Industrial Ethernet protocol used
    /// </summary>
    public enum IeProtocol
    {
        /// <summary>
        /// Disabled is 0 and the default.
        /// </summary>
        Disabled,
        MB_EIP,
        PROFINET,
        ETHERCAT
    }
}
