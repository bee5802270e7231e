using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// Enum of the different types of startup test
    /// </summary>
    public enum InputStartupTestType
    {
        /// <summary>
        /// STARTUP_TEST_OFF is 0 and the default.
        /// </summary>
        STARTUP_TEST_OFF,
        STARTUP_TEST_ON
    }
}
