namespace CALVAVO.Common
{
    /// <summary>
    /// Switches that last for one run of the application; each run starts from these defaults.
    /// </summary>
    public static class SessionSettings
    {
        public static bool LiveModeExtrasEnabled { get; set; }

        public static bool EnableTextEditing { get; set; }

        /// <summary>
        /// The simulation warning is shown once per run.
        /// </summary>
        public static bool ShowSimulationStartupWarningDialog { get; set; } = true;
    }
}
