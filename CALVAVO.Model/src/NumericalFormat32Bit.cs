using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Enum of the different 32bit IEEE numerical formats
    /// </summary>
    public enum NumericalFormat32Bit
    {
        /// <summary>
        /// MSW first is 0 and the default word order.
        /// </summary>
        SEND_MSW_THEN_LSW, 
        SEND_LSW_THEN_MSW
    }
}
