/*
 * Builds the 24-byte payload that writes password settings to a node: a required password with its
 * corporate flag, then three user entries, each made of a password and permission flags. Callers
 * set RequiredPassword and change the objects returned by User1 to User3, then call CreateCommand.
 * It serializes them in a fixed order into a reused buffer and passes that buffer to SetTXFrame.
 * ProcessResponsePayload reads nothing and returns OK.
 */
using System;
using System.IO;
using CALVAVO.Device;
using CALVAVO.Model.Property;
using CALVAVO.Networking;

namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// A command to write the password properties of an XS node
    /// </summary>
	public class CommandWPS : CommandBase
	{
		public static readonly byte COMMAND_ID = 0x92;
        public static readonly ushort EXPECTED_DATA_SIZE = 2;
        public static readonly ushort TX_DATA_SIZE = 24;

        readonly byte[] _TXData = new byte[TX_DATA_SIZE];
        /// <summary>
        /// Created once and kept for the object's lifetime; the RequiredPassword setter copies into
        /// this instance, so a reference returned by the getter stays live.
        /// </summary>
        readonly Password _RequiredPassword = new Password("0000");
        readonly MasterUserAttributes _User1 = new MasterUserAttributes();
        readonly UserAttributes _User2 = new UserAttributes();
        readonly UserAttributes _User3 = new UserAttributes();

        public CommandWPS() :
            base(COMMAND_ID, EXPECTED_DATA_SIZE) { }

        public Password RequiredPassword
        {
            get => _RequiredPassword;
            // Copies only Value into the existing instance rather than swapping the reference; a
            // null argument throws NullReferenceException here.
            set => _RequiredPassword.Value = value.Value;
        }

        /// <summary>
        /// Get-only: callers change user settings by mutating the returned object, which
        /// CreateCommand reads at send time.
        /// </summary>
        public MasterUserAttributes User1 => _User1;

        public UserAttributes User2 => _User2;

        public UserAttributes User3 => _User3;

        public override void CreateCommand(byte txAddress)
        {
            var stream = new MemoryStream(_TXData, 0, TX_DATA_SIZE);
            var txDataWriter = new BinaryWriter(stream);

            // The payload is four passwords plus eight flag bytes; this fills the 24-byte buffer
            // exactly when each password is four bytes, and a larger total makes the fixed-size
            // MemoryStream throw on write.
            txDataWriter.Write(_RequiredPassword.PasswordBytes, 0, Convert.ToInt32(Password.PASSWORD_SIZE_BYTES));
            // The corporate flag is one byte, 1 for corporate and 0 otherwise, directly after the
            // required password.
            txDataWriter.Write(Convert.ToByte(_RequiredPassword.IsCorporatePassword ? 0x01 : 0x00));

            txDataWriter.Write(_User1.Password.PasswordBytes, 0, Convert.ToInt32(Password.PASSWORD_SIZE_BYTES));
            txDataWriter.Write(BaseUserAttributes.BooleanToByte(_User1.RequirePasswordToViewConfiguration));

            txDataWriter.Write(_User2.Password.PasswordBytes, 0, Convert.ToInt32(Password.PASSWORD_SIZE_BYTES));
            // User2 and User3 each carry three permission flags in this same order, while User1
            // carries only one flag.
            txDataWriter.Write(BaseUserAttributes.BooleanToByte(_User2.AllowChangeNetworkSettings));
            txDataWriter.Write(BaseUserAttributes.BooleanToByte(_User2.AllowViewConfiguration));
            txDataWriter.Write(BaseUserAttributes.BooleanToByte(_User2.AllowChangeConfiguration));

            txDataWriter.Write(_User3.Password.PasswordBytes, 0, Convert.ToInt32(Password.PASSWORD_SIZE_BYTES));
            txDataWriter.Write(BaseUserAttributes.BooleanToByte(_User3.AllowChangeNetworkSettings));
            txDataWriter.Write(BaseUserAttributes.BooleanToByte(_User3.AllowViewConfiguration));
            txDataWriter.Write(BaseUserAttributes.BooleanToByte(_User3.AllowChangeConfiguration));

            SetTXFrame(txAddress, _TXData, TX_DATA_SIZE);
        }

        public override string ErrorDetails() =>
            string.Empty;

        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader) =>
            ResultCode.OK;
    }
}
