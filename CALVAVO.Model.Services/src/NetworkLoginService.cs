/*
 * Wraps one AUTH command. The constructor sets its mode byte and password hash, and the reply's
 * user byte and permission bytes are turned into an AUTH_USER value and two flags.
 */
using CALVAVO.GaldeNo;
using System.Net.Sockets;

namespace CALVAVO.Model.Services
{
    public class NetworkLoginService : SingleCommandService<CommandAUTH>
    {
        public NetworkLoginService(NetworkLoginMode modeFlag, byte[] hash)
            : base(ServiceType.NETWORK_LOGIN)
        {
            LoginMode = modeFlag;
            this.SetNetworkHash(hash);
        }

        /// <summary>
        /// Write-only; the enum value is stored on the command as a byte.
        /// </summary>
        public NetworkLoginMode LoginMode { set { Command.ModeFlag = (byte)value; } }

        public bool SetNetworkHash(byte[] hash)
        {
            return (Command.SetPasswordHash(hash));
        }

        public bool SetPinCode(string pin)
        {
            return (Command.SetPinCode(pin));
        }

        /// <summary>
        /// Maps the reply byte to AUTH_USER; any value outside the listed users falls back to
        /// NO_AUTH.
        /// </summary>
        public AUTH_USER GetAuthorizedUser()
        {
            switch (Command.AuthorizedUser)
            {
                case (byte)AUTH_USER.SUPER_USER:
                    return (AUTH_USER.SUPER_USER);
                case (byte)AUTH_USER.USER1:
                    return (AUTH_USER.USER1);
                case (byte)AUTH_USER.USER2:
                    return (AUTH_USER.USER2);
                case (byte)AUTH_USER.USER3:
                    return (AUTH_USER.USER3);
                case (byte)AUTH_USER.NO_AUTH:
                    return (AUTH_USER.NO_AUTH);
                default:
                    return (AUTH_USER.NO_AUTH);
            } 
        }

        /// <summary>
        /// Any nonzero reply byte counts as allowed.
        /// </summary>
        public bool CanChangeConfig { get { return Command.CanChangeConfig != 0; } }
        public bool CanChangeNetwork { get { return Command.CanChangeNetwork != 0; } }
    }
}
