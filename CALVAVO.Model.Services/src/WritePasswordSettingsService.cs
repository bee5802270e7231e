using CALVAVO.GaldeNo;
using CALVAVO.Networking;
using CALVAVO.Model.Property;
using CALVAVO.Device;

namespace CALVAVO.Model.Services
{
    /// <summary>
    /// Writes the password settings to the controller.
    /// </summary>
    public class WritePasswordSettingsService : SingleCommandService<CommandWPS>
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public WritePasswordSettingsService() : base(ServiceType.PASSWORD_SETTINGS_WRITE) { }

        /// <summary>
        /// Access to the required password attributes (temporary password and master password).
        /// </summary>
        public Password RequiredPassword
        {
            get { return Command.RequiredPassword; }
        }

        /// <summary>
        /// Access to the User1 / Master User attributes.
        /// </summary>
        public MasterUserAttributes User1
        {
            get { return Command.User1; }
        }

        /// <summary>
        /// Access to the User2 attributes.
        /// </summary>
        public UserAttributes User2
        {
            get { return Command.User2; }
        }

        /// <summary>
        /// Access to the User3 attributes.
        /// </summary>
        public UserAttributes User3
        {
            get { return Command.User3; }
        }
    }
}
