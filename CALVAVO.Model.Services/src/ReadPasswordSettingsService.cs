/*
 * Reads the controller's password settings with one command and answers permission questions for a
 * given password. GetUser maps a password to user 0 through 3. The Can methods grant users 0 and 1
 * everything, and users 2 and 3 only what their attribute flags allow.
 */
using System;
using CALVAVO.GaldeNo;
using CALVAVO.Device;

namespace CALVAVO.Model.Services
{
    public class ReadPasswordSettingsService : SingleCommandService<CommandRPS>
    {
        private bool _supportCveLve;
        public ReadPasswordSettingsService()
            : base(ServiceType.PASSWORD_SETTINGS_READ)
        {
        }

        public Password RequiredPassword => Command.RequiredPassword;

        public MasterUserAttributes User1 => Command.User1;

        public UserAttributes User2 => Command.User2;

        public UserAttributes User3 => Command.User3;

        public void SetSupportCVELVE(bool bSupport)
        {
            _supportCveLve = bSupport;
        }

        /// <summary>
        /// Checks in a fixed order: the literal first gives 0, then User1, User2 and User3 give 1
        /// to 3, so if two users share a password the lower number wins. The comparison is
        /// case-sensitive string equality, and the method returns null when nothing matches.
        /// </summary>
        public int? GetUser(string password)
        {
            if (password == "FACTORY_PASSWORD_PLACEHOLDER")
            {
                return 0;
            }

            if (password == ((BaseUserAttributes)User1).Password.Value)
            {
                return 1;
            }

            if (password == ((BaseUserAttributes)User2).Password.Value)
            {
                return 2;
            }

            if (password == ((BaseUserAttributes)User3).Password.Value)
            {
                return 3;
            }

            return null; 
        }

        /// <summary>
        /// Only users 0 and 1 may change passwords; an unknown password gets false.
        /// </summary>
        public bool CanChangePasswords(string password)
        {
            int? user = GetUser(password);

            if (null != user)
            {
                return (0 == user || 1 == user);
            }

            return false;
        }


        public bool CanViewConfig(string password)
        {
            // When User1 does not require a password to view, any password may view, even one that
            // matches no user.
            if (User1.RequirePasswordToViewConfiguration)
            {
                var user = GetUser(password);
                if (null != user)
                {
                    switch (user.Value)
                    {
                        case 0:
                        case 1:                           
                            return true;

                        case 2:
                            return User2.AllowViewConfiguration;

                        case 3:
                            return User3.AllowViewConfiguration;

                        // GetUser returns only 0 to 3, so its results never reach this throw.
                        default:
                            throw new Exception("Invalid User.");
                    }
                }

                return false;
            }
            return true;
        }

        /// <summary>
        /// Unlike CanViewConfig, this method has no shortcut for when no password is required: an
        /// unknown password always gets false, and users 2 and 3 depend on
        /// AllowChangeConfiguration.
        /// </summary>
        public bool CanChangeConfig(string password)
        {
            int? user = GetUser(password);

            if (null != user)
            {
                switch (user.Value)
                {
                    case 0:
                    case 1:
                        return true;

                    case 2:
                        return User2.AllowChangeConfiguration;

                    case 3:
                        return User3.AllowChangeConfiguration;

                    default:
                        throw new Exception("Invalid User.");
                }
            }

            return false;
        }

        /// <summary>
        /// Follows the same rule as CanChangeConfig, using the AllowChangeNetworkSettings flags.
        /// </summary>
        public bool CanChangeNetwork(string password)
        {
            int? user = GetUser(password);

            if (null != user)
            {
                switch (user.Value)
                {
                    case 0:
                    case 1:
                        return true;

                    case 2:
                        return User2.AllowChangeNetworkSettings;

                    case 3:
                        return User3.AllowChangeNetworkSettings;

                    default:
                        throw new Exception("Invalid User.");
                }
            }
            return false;
        }

        public bool CanViewNetwork(string password)
        {
            return true;
        }
    }
}
