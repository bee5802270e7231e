/*
 * Sends a password with a one-byte flag and decodes a reply carrying three user records.
 * CreateCommand writes RequiredPassword's bytes, followed by 0x01 when IsCorporatePassword is set
 * and 0x00 otherwise. ProcessResponsePayload then fills User1, User2 and User3 in place, so
 * objects taken from the properties earlier see the new values.
 */
using System;
using System.IO;
using CALVAVO.Device;

namespace CALVAVO.GaldeNo
{
	public class CommandRPS : CommandBase
	{
		public static readonly byte COMMAND_ID = 0x93;

		public static readonly ushort EXPECTED_DATA_SIZE = 21;

		/// <summary>
		/// One frame byte per password byte, plus the trailing corporate flag byte.
		/// </summary>
		public static readonly ushort TX_DATA_SIZE = Convert.ToUInt16(Password.PASSWORD_SIZE_BYTES + 1);

		private readonly byte[] _TXData = new byte[TX_DATA_SIZE];
		private readonly Password _RequiredPassword = new Password();
		private readonly MasterUserAttributes _User1 = new MasterUserAttributes();
		private readonly UserAttributes _User2 = new UserAttributes();
		private readonly UserAttributes _User3 = new UserAttributes();
		
		public CommandRPS( )
			: base(COMMAND_ID, 
					EXPECTED_DATA_SIZE,
					CommandBase.SuccessCodeOption.INCLUDED)
		{
		}
		
		#region Command management

		public override void CreateCommand(byte txAddress)
		{
			// serialize the properties to the txData array
			BinaryWriter writer = new BinaryWriter(new MemoryStream(this._TXData, 0, TX_DATA_SIZE));

			writer.Write(this._RequiredPassword.PasswordBytes, 0, Convert.ToInt32(Password.PASSWORD_SIZE_BYTES));
			writer.Write(Convert.ToByte(this._RequiredPassword.IsCorporatePassword ? 0x01 : 0x00));
			SetTXFrame(txAddress, _TXData, TX_DATA_SIZE);
		}

		public override string ErrorDetails()
		{
			return (string.Empty);
		}

		protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
		{
			// Each record begins with PASSWORD_SIZE_BYTES read into the array that PasswordBytes
			// returns. User1's record ends with one byte that is consumed and dropped, so the next
			// record starts at the right position.
			rxByteReader.Read(_User1.Password.PasswordBytes, 0, Convert.ToInt32(Password.PASSWORD_SIZE_BYTES));
			rxByteReader.ReadByte();// these values no longer supported

			rxByteReader.Read(_User2.Password.PasswordBytes, 0, Convert.ToInt32(Password.PASSWORD_SIZE_BYTES));
			// The three flag bytes always follow in this fixed order, network settings, view,
			// change, and each is converted by UserAttributes.ByteToBoolean.
			_User2.AllowChangeNetworkSettings = UserAttributes.ByteToBoolean(rxByteReader.ReadByte());
			_User2.AllowViewConfiguration = UserAttributes.ByteToBoolean(rxByteReader.ReadByte());
			_User2.AllowChangeConfiguration = UserAttributes.ByteToBoolean(rxByteReader.ReadByte());

			rxByteReader.Read(_User3.Password.PasswordBytes, 0, Convert.ToInt32(Password.PASSWORD_SIZE_BYTES));
			_User3.AllowChangeNetworkSettings = UserAttributes.ByteToBoolean(rxByteReader.ReadByte());
			_User3.AllowViewConfiguration = UserAttributes.ByteToBoolean(rxByteReader.ReadByte());
			_User3.AllowChangeConfiguration = UserAttributes.ByteToBoolean(rxByteReader.ReadByte());

			return ResultCode.OK;
		}

		#endregion

		#region Properties 

		/// <summary>
		/// Has no setter, so callers fill in the password and flag on the returned object before
		/// calling CreateCommand.
		/// </summary>
		public Password RequiredPassword
		{
			get
			{
				return this._RequiredPassword;
			}
		}

		public MasterUserAttributes User1
		{
			get
			{
				return _User1;
			}
		}

		public UserAttributes User2
		{
			get
			{
				return _User2;
			}
		}

		public UserAttributes User3
		{
			get
			{
				return _User3;
			}
		}
		#endregion

	}
}
