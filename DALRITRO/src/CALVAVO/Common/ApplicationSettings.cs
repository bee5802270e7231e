namespace CALVAVO.Common
{
    /// <summary>
    /// Settings shared by the whole application, model and view models alike.
    /// </summary>
    public class ApplicationSettings
    {
        public static ApplicationSettings Instance { get; } = new ApplicationSettings();

        /// <summary>
        /// Enables the controller family with analog inputs; off by default.
        /// </summary>
        public bool AnalogInputFeature { get; set; }
    }
}
