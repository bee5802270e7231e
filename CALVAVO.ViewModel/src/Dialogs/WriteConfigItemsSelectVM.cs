/*
 * Holds the choices of whether to send network settings and passwords when the configuration is
 * written. Changing either send flag also raises a change for ShowWarning, which is true while at
 * least one is selected. Turning ShowPassword off clears the password choice and its availability.
 */
using CALVAVO.Language;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs
{
    public class WriteConfigItemsSelectVM : ContinueConfigVM
    {
        bool _SendNetwork = false;
        bool _SendPassword = false;
        private bool _CanNetwork;
        private bool _CanPassword;
        bool _ShowPassword = true;

        public WriteConfigItemsSelectVM(bool sendNetwork, bool canNetwork, bool sendPassword, bool canPassword)
        {
            _SendNetwork = false;
            _CanNetwork = canNetwork;
            _SendPassword = false;
            _CanPassword = canPassword;
        }

        public bool SendNetwork
        {
            get { return _SendNetwork; }
            set 
            { 
                Set(() => SendNetwork, ref _SendNetwork, value);
                // ShowWarning has no field of its own, so its change must be raised here for
                // bindings to read it again.
                RaisePropertyChanged(() => ShowWarning);
            }
        }

        public bool SendPassword
        {
            get { return _SendPassword; }
            set 
            {
                Set(() => SendPassword, ref _SendPassword, value);
                RaisePropertyChanged(() => ShowWarning);
            }
        }

        public bool CanNetwork
        {
            get { return _CanNetwork; }
            set
            {
                Set(() => CanNetwork, ref _CanNetwork, value);
            }
        }

        public bool CanPassword
        {
            get { return _CanPassword; }
            set
            {
                Set(() => CanPassword, ref _CanPassword, value);
            }
        }


        public bool ShowWarning
        {
            get 
            { 
                return SendPassword || SendNetwork; 
            }
        }

        public bool ShowPassword
        {
            get { return _ShowPassword; }
            set
            {
                // Setting false clears SendPassword, which refreshes ShowWarning, and CanPassword
                // first; setting true again restores neither.
                if (value == false)
                {
                    SendPassword = false;
                    CanPassword = false;
                }
                Set(() => ShowPassword, ref _ShowPassword, value);
            }
        }

    }
}
