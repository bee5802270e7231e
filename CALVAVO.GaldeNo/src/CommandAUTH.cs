/*
 * Builds the authentication request and parses its reply. Callers set a four-character PIN, an
 * optional password hash of at most 32 bytes and a mode flag. CreateCommand then packs these into
 * a fixed 38-byte payload and hands it to SetTXFrame. The reply is declared without a base-checked
 * success code, so ProcessResponsePayload reads the success code itself, along with the permission
 * bytes exposed through the read-only properties.
 */
using System;
using System.Linq;
using System.IO;

using System.Runtime.CompilerServices;
using System.Text;

namespace CALVAVO.GaldeNo
{
    public class CommandAUTH : CommandBase
    {

        #region Namespace Constants

        public static readonly int SizeOfPassword = 32;

        public static readonly byte COMMAND_ID = Convert.ToByte('\x9B');
		/// <summary>
		/// 10 bytes: a 2-byte success code, four single-byte permission fields and a 4-byte
		/// reserved value, matching the reads in ProcessResponsePayload.
		/// </summary>
		public static readonly ushort EXPECTED_DATA_SIZE = 10;
        /// <summary>
        /// 4 PIN bytes + 32 hash bytes + mode flag + special flag = 38.
        /// </summary>
        public static readonly ushort TX_DATA_SIZE = Convert.ToUInt16(4 + SizeOfPassword + 1 + 1); 
        #endregion

        #region Constants and Configuration
        private readonly byte[] _TXData = new byte[TX_DATA_SIZE];  // See CreateCommand

        private byte[] _passwordHash;
        private string _pinCode = "0000";
        private byte _modeFlag = 0;
        private byte _specialFlag = 0;
        #endregion

        public byte ModeFlag
        {
            get { return _modeFlag; }
            set { _modeFlag = value; }
        }

        #region Response Properties
        private ushort _successCode;
        private byte _authorizedUserResp;
        private uint _ReservedData;
        private byte _canViewConfig;
        private byte _canChangeConfig;
        private byte _canChangeNetwork;
        public byte AuthorizedUser
        {
            get { return _authorizedUserResp; }
        }

        public byte CanChangeConfig
        {
            get { return _canChangeConfig; }
        }

        public byte CanViewConfig
        {
            get { return _canViewConfig; }
        }

        public byte CanChangeNetwork
        {
            get { return _canChangeNetwork; }
        }
        #endregion

        #region Constructor
        public CommandAUTH() : base(COMMAND_ID, EXPECTED_DATA_SIZE, SuccessCodeOption.EXCLUDED)
        {
        }
        #endregion

        /// <summary>
        /// The read order fixes the wire layout: the network permission byte comes before the view
        /// and change configuration bytes, unlike the property order. The reserved value is read
        /// only to consume its four bytes.
        /// </summary>
        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {
            _successCode =              rxByteReader.ReadUInt16();
            _authorizedUserResp =       rxByteReader.ReadByte();
            _canChangeNetwork =         rxByteReader.ReadByte();
            _canViewConfig =            rxByteReader.ReadByte();
            _canChangeConfig =          rxByteReader.ReadByte();
            _ReservedData =             rxByteReader.ReadUInt32();

            return ResultCode.OK;
        }

        #region Method Overrides

        /// <summary>
        /// Restores the default PIN and clears the hash, so the next CreateCommand sends 32 zero
        /// bytes in place of the hash.
        /// </summary>
        public void ResetInputData()
        {
            _pinCode = "0000";
            _passwordHash = null;
        }

        /// <summary>
        /// A rejected hash (null or longer than 32 bytes) leaves the previous value in place and
        /// returns false. The array is stored by reference, so later changes the caller makes to it
        /// change what is sent.
        /// </summary>
        public bool SetPasswordHash(byte[] pswdHash)
        {
            if (pswdHash == null) return false;
            if (ValidateHash(pswdHash))
            {
                _passwordHash = pswdHash;
                return true;
            }
            return false;
        }

        public bool SetPinCode(string pinCode)
        {
            if (ValidatePin(pinCode))
            {
                _pinCode = pinCode;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Requires exactly four characters that parse as an Int64; anything else returns false and
        /// leaves the current PIN.
        /// </summary>
        private bool ValidatePin(string pinCode)
        {
            if (pinCode.Length != 4) return false;
               
            return (Int64.TryParse(pinCode, out _));
        }

        private bool ValidateHash(byte[] hash)
        {
        if (hash.Length > SizeOfPassword) return false;
            return true;
        }

        public override void CreateCommand(byte txAddress)
        {
            BinaryWriter txByteWriter = new BinaryWriter(new MemoryStream(_TXData, 0, TX_DATA_SIZE));

            byte[] pinBytes = Encoding.ASCII.GetBytes(_pinCode);

            txByteWriter.Write(pinBytes);

            int hashlength = 0;

            // if hash is null, we will need to pad everything with zeros
            // since it is initialized to zero we are fine
            if (_passwordHash != null)
            {
                txByteWriter.Write(_passwordHash);
                hashlength = _passwordHash.Length;
            }

            // A hash shorter than 32 bytes is followed by zeros, so the two flags always land at
            // offsets 36 and 37. For example, a 20-byte hash gets 12 padding bytes, and no hash
            // gets 32.
            int paddingSize = SizeOfPassword - hashlength; 

            if (paddingSize < 0 )
            {
                throw new System.ArgumentException("CommandAUTH: Hash length is > max size.");
            }

            byte[] padding = Enumerable.Repeat((byte)0, paddingSize).ToArray();

            if (padding.Length != paddingSize)
            {
                throw new System.ArgumentException("CommandAUTH: Hash padding failed");
            }

            txByteWriter.Write(padding);

            txByteWriter.Write(_modeFlag);

            txByteWriter.Write(_specialFlag);

            SetTXFrame(txAddress, _TXData, TX_DATA_SIZE);   // prepares TX frame to go out when Client.SendCommand is called
        }

        public override string ErrorDetails()
        {
            return string.Empty;
        }
        #endregion

    }
}
