/*
 * Holds an authentication result: the user, network and configuration permissions, and a PIN.
 */
using CALVAVO.Model.Services;
using CALVAVO.GaldeNo;

namespace CALVAVO.ViewModel.Dialogs
{
public class AuthData
    {
        public bool canCNetwork;
        public bool canCConfig;
        public AUTH_USER AuthUser;
        public string User1Pin;
    }
}
