/*
 * Base for dialogs that edit three user passwords and their permissions and write them into a
 * binary project. The password and change-permission setters mark Dirty only on a real change.
 * CopyPasswordManagerSettings fills one instance from another, and CanSave gates SendToXMCommand.
 * Sending in XM mode copies passwords and flags into _binaryProject; FixFlexBlockDataForWrite then
 * hashes the network passwords into the flex block and recomputes its CRC before the block is
 * stored. Derived classes share _networkPassword, _fBlock1, _fBlockInfo, _enteredPassword and
 * _binaryProject.
 */
using System.Linq.Expressions;
using GalaSoft.MvvmLight.Command;
using CALVAVO.Common;
using CALVAVO.Language;
using CALVAVO.Device;
using CALVAVO.Model;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Text;
using CALVAVO.ViewModel.Communication;
using TextKey = CALVAVO.Language.TextKey;
using CALVAVO.Common.Collections;
using System.Windows;

namespace CALVAVO.ViewModel.Dialogs
{
    public abstract class PasswordManagerBase : DialogBase
    {
        /// <summary>
        /// Network passwords for users 1 to 3 at index 0 to 2; FixFlexBlockDataForWrite hashes a
        /// slot only when it is neither null nor empty.
        /// </summary>
        protected string[] _networkPassword = new string[3];
        protected FlexBlock1 _fBlock1 = new FlexBlock1();
        protected FlexBlockInfo _fBlockInfo = new FlexBlockInfo();

        protected string _enteredPassword;
        private bool _dirty;
        private bool _User1HasPassword = false;
        private bool _User2HasPassword = false;
        private bool _User3HasPassword = false;
        private string _user1Password;
        private bool _requirePasswordToViewConfig;
        private string _user2Password;
        private bool _user2ChangeNetwork = false;
        private bool _user2ViewConfig;
        private bool _user2ChangeConfig = false;
        private string _user3Password;
        private bool _user3ChangeNetwork = false;
        private bool _user3ViewConfig;
        private bool _user3ChangeConfig = false;
        /// <summary>
        /// While this is false, OnSendToXM shows an error instead of transferring.
        /// </summary>
        protected bool _XmMode;
        /// <summary>
        /// Not assigned in this class; TransferToXM writes into it, so it has to be set before a
        /// send in XM mode.
        /// </summary>
        protected CALVAVO.Model.Services.BinaryProject _binaryProject;

        public FlexBlock1 FBlock1
        {
            get { return _fBlock1; }
        }

        public FlexBlockInfo FBlockInfo
        {
            get { return _fBlockInfo; }
        }

        public string[] NetworkPassword
        {
            get { return _networkPassword; }
        }

        // this flag can be used to determine wheter the dialog should
        // prompt that unsaved data will be discarded.
        public bool Dirty
        {
            get { return _dirty; }
            set { Set(() => Dirty, ref _dirty, value); }
        }

        public bool User1HasPassword
        {
            get { return _User1HasPassword; }
            set { Set(() => User1HasPassword, ref _User1HasPassword, value); }
        }

        public bool User2HasPassword
        {
            get { return _User2HasPassword; }
            set { Set(() => User2HasPassword, ref _User2HasPassword, value); }
        }

        public bool User3HasPassword
        {
            get { return _User3HasPassword; }
            set { Set(() => User3HasPassword, ref _User3HasPassword, value); }
        }

        public string User1Password
        {
            get { return _user1Password; }
            set
            {
                // Comparing before Set makes Dirty turn true only on an actual change. The
                // password and change-permission setters follow this pattern, while the
                // view-config flags and RequirePasswordToViewConfig change without marking the
                // dialog dirty.
                if (value != _user1Password)
                {
                    Dirty = true;
                    Set(() => User1Password, ref _user1Password, value);
                }
            }
        }

        public bool RequirePasswordToViewConfig
        {
            get { return _requirePasswordToViewConfig; }
            set
            {
                Set(() => RequirePasswordToViewConfig, ref _requirePasswordToViewConfig, value);
            }
        }

        public string User2Password
        {
            get { return _user2Password; }
            set
            {
                if (value != _user2Password)
                {
                    Dirty = true;
                    Set(() => User2Password, ref _user2Password, value);
                }
            }
        }

        public bool User2ChangeNetwork
        {
            get { return _user2ChangeNetwork; }
            set
            {
                if (value != _user2ChangeNetwork)
                {
                    Dirty = true;
                    Set(() => User2ChangeNetwork, ref _user2ChangeNetwork, value);
                }
            }
        }

        public bool User2ViewConfig
        {
            get { return _user2ViewConfig; }
            set
            {
                Set(() => User2ViewConfig, ref _user2ViewConfig, value);
            }
        }

        public bool User2ChangeConfig
        {
            get { return _user2ChangeConfig; }
            set
            {
                if (value != _user2ChangeConfig)
                {
                    Dirty = true;
                    Set(() => User2ChangeConfig, ref _user2ChangeConfig, value);
                }
            }
        }

        public string User3Password
        {
            get { return _user3Password; }
            set
            {
                if (value != _user3Password)
                {
                    Dirty = true;
                    Set(() => User3Password, ref _user3Password, value);
                }
            }
        }

        public bool User3ChangeNetwork
        {
            get { return _user3ChangeNetwork; }
            set
            {
                if (value != _user3ChangeNetwork)
                {
                    Dirty = true;
                    Set(() => User3ChangeNetwork, ref _user3ChangeNetwork, value);
                }
            }
        }

        public bool User3ViewConfig
        {
            get { return _user3ViewConfig; }
            set
            {
                Set(() => User3ViewConfig, ref _user3ViewConfig, value);
            }
        }

        public bool User3ChangeConfig
        {
            get { return _user3ChangeConfig; }
            set
            {
                if (value != _user3ChangeConfig)
                {
                    Dirty = true;
                    Set(() => User3ChangeConfig, ref _user3ChangeConfig, value);
                }
            }
        }

        public bool XmMode
        {
            get { return _XmMode; }
            set
            {
                Set(() => XmMode, ref _XmMode, value);
            }
        }

        public void CopyPasswordManagerSettings(PasswordManagerBase pmVm)
        {
            // store entered password for possible 'old password'
            _enteredPassword = pmVm.User1Password;

            // These assignments go through the property setters, so any value that differs from
            // the current one sets Dirty and raises change notifications.
            User1Password = pmVm.User1Password;
            RequirePasswordToViewConfig = pmVm.RequirePasswordToViewConfig;

            User2Password = pmVm.User2Password;
            User2ViewConfig = pmVm.User2ViewConfig;
            User2ChangeConfig = pmVm.User2ChangeConfig;
            User2ChangeNetwork = pmVm.User2ChangeNetwork;

            User3Password = pmVm.User3Password;
            User3ViewConfig = pmVm.User3ViewConfig;
            User3ChangeConfig = pmVm.User3ChangeConfig;
            User3ChangeNetwork = pmVm.User3ChangeNetwork;

            // _fBlock1 is replaced before the two HasPassword calls so they read the copied block,
            // while User1HasPassword is copied as a flag.
            _fBlock1 = pmVm.FBlock1;
            _fBlockInfo = pmVm.FBlockInfo;
            User1HasPassword = pmVm.User1HasPassword;
            User2HasPassword = FlexBlock1.HasPassword(_fBlock1.PswdBytesUser2);
            User3HasPassword = FlexBlock1.HasPassword(_fBlock1.PswdBytesUser3);

            // The array is shared with pmVm, not copied, so later writes to its slots through
            // either instance affect both.
            _networkPassword = pmVm.NetworkPassword;
        }

        /// <summary>
        /// Saving needs three distinct passwords of exactly four characters each. A password that
        /// is still null fails the check.
        /// </summary>
        public bool CanSave()
        {
            // The equality checks come first, so two null passwords already count as equal and
            // fail here. Example: "1234", "1234", "5678" fails at the first check, while "1234",
            // "5678", "9012" passes all six.
            if (User1Password == User2Password) return false;
            if (User1Password == User3Password) return false;
            if (User2Password == User3Password) return false;

            if (User1Password == null || User1Password.Length != Password.PASSWORD_SIZE_BYTES) return false;
            if (User2Password == null || User2Password.Length != Password.PASSWORD_SIZE_BYTES) return false;
            if (User3Password == null || User3Password.Length != Password.PASSWORD_SIZE_BYTES) return false;

            return true;
        }

        #region SendToXM
        private StandardCommand _sendToXMCommand;

        public StandardCommand SendToXMCommand
        {
            get
            {
                // CanSave is the command's can-execute check, so sending stays unavailable until
                // the three passwords pass it.
                if (_sendToXMCommand == null)
                    _sendToXMCommand = new StandardCommand(OnSendToXM, CanSave);

                return _sendToXMCommand;
            }
        }

        /// <summary>
        /// When not in XM mode this only shows a message, and no transfer runs.
        /// </summary>
        public void OnSendToXM()
        {
            if (!XmMode)
            {
                MessageBox.Show(GetTranslatedString(TextKey.XM_ERROR_NOXM));
                return;
            }

            // Continue is set before the transfer, and the dialog is closed after it.
            Continue = true;
            TransferToXM();
            Close();
        }
        private void TransferToXM()
        {
            // User 1 gets only a password; users 2 and 3 also get their change-configuration and
            // change-network flags. No view-config flag is written.
            _binaryProject.User1.Password.Value = User1Password;
            _binaryProject.User2.Password.Value = User2Password;
            _binaryProject.User2.AllowChangeConfiguration = User2ChangeConfig;
            _binaryProject.User2.AllowChangeNetworkSettings = User2ChangeNetwork;
            _binaryProject.User3.Password.Value = User3Password;
            _binaryProject.User3.AllowChangeConfiguration = User3ChangeConfig;
            _binaryProject.User3.AllowChangeNetworkSettings = User3ChangeNetwork;
            _binaryProject.HasPassword = true;

            // The flex block is hashed and given a new checksum before it is stored, so
            // _binaryProject.flexBlock1 gets the finished block.
            FixFlexBlockDataForWrite();

            _binaryProject.flexBlock1 = _fBlock1;
        }

        protected void FixFlexBlockDataForWrite()
        {
           // A user's stored hash is replaced only when that user has a password and a non-empty
           // network password is entered in that slot; otherwise the existing hash bytes are kept.
           if (User1HasPassword &&_networkPassword[0] != null && _networkPassword[0] != "")
                _fBlock1.PswdBytesUser1 = FlexBlock1.CalculateHashHex(_networkPassword[0]);
            if (User2HasPassword && _networkPassword[1] != null && _networkPassword[1] != "")
                _fBlock1.PswdBytesUser2 = FlexBlock1.CalculateHashHex(_networkPassword[1]);
            if (User3HasPassword && _networkPassword[2] != null && _networkPassword[2] != "")
                _fBlock1.PswdBytesUser3 = FlexBlock1.CalculateHashHex(_networkPassword[2]);

            // adjust the CRC value for flexblock1, this will eliminated the CRCError on reading
            _fBlock1.WriteBuffer();
            // WriteBuffer runs first so the CRC covers the serialized data, new hashes included.
            // The CRC is then written back on its own, and FBlockInfo gets the same value.
            uint flexBlock1CRC = CrcOp.Whole_crc(_fBlock1.Get_DataBlockForCRC());
            _fBlock1.CRC = flexBlock1CRC;
            _fBlock1.WriteCrcOnly();
 
            // update the fBlockInfo crc
            _fBlockInfo.Crc = _fBlock1.CRC;
        }

        #endregion
    }
}
