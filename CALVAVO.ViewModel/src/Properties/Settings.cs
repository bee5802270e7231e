using System.Configuration;

namespace CALVAVO.ViewModel.Properties
{
    /// <summary>
    /// The view models' user settings, kept per user by the .NET settings store.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings _default = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return _default; }
        }

        /// <summary>
        /// The address last typed into the controller list's manual address box; it starts at
        /// this machine.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("127.0.0.1")]
        public string ManualIPBox
        {
            get { return (string)this["ManualIPBox"]; }
            set { this["ManualIPBox"] = value; }
        }
    }
}
