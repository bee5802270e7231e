/*
 * Sends the configuration-mode request. CreateCommand packs RequiredPassword's bytes and a
 * corporate-password flag into the payload, and the reply yields a millisecond count and the
 * device's control mode. A static exemption list, shared by all instances, lets an
 * ERROR_PASSWORD_INCORRECT reply reach ProcessResponsePayload. SetRXFrame therefore returns OK for
 * it, and callers must inspect SuccessCode to detect a rejected password.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CALVAVO.Device;

namespace CALVAVO.GaldeNo
{
    public class CommandCFG : CommandBase
    {
		// Public constants are not accessible through interfaces, so this module used namespace constants outside of the class scope

		public static readonly byte COMMAND_ID = Convert.ToByte('\x90');
		/// <summary>
		/// 2-byte success code + 4-byte millisecond count + 1-byte control mode = 7.
		/// </summary>
		public static readonly ushort EXPECTED_DATA_SIZE = 7;
		public static readonly ushort TX_DATA_SIZE = Convert.ToUInt16(Password.PASSWORD_SIZE_BYTES + 1); // password bytes, followed by a flag for corporate password
        private static readonly List<SuccessCodeType> _SuccessCodeExemptions;

        /// <summary>
        /// Runs once before the first instance is created, so the list already exists when the
        /// instance constructor passes it to the base.
        /// </summary>
        static CommandCFG()
        {
            _SuccessCodeExemptions = new List<SuccessCodeType>();
            _SuccessCodeExemptions.Add(SuccessCodeType.ERROR_PASSWORD_INCORRECT);
        }

        #region Response Properties
        private uint _MsecToConfigurationMode;
		private ControlModeType _ControlMode = ControlModeType.UNKNOWN;
		#endregion

		#region Constants and Configuration
		private readonly byte[] _TXData = new byte[TX_DATA_SIZE];  // See CreateCommand
		/// <summary>
		/// RequiredPassword has no setter, so callers change this one object. CreateCommand reads
		/// it at the moment it is called.
		/// </summary>
		private readonly Password _RequiredPassword = new Password();
		#endregion

		#region Constructor
		public CommandCFG() : base(COMMAND_ID, EXPECTED_DATA_SIZE, SuccessCodeOption.INCLUDED,_SuccessCodeExemptions)
		{
		}
		#endregion

		#region Method Overrides
		public override void CreateCommand(byte txAddress)
		{
			BinaryWriter txByteWriter = new BinaryWriter(new MemoryStream(_TXData, 0, TX_DATA_SIZE));

			// Copies exactly PASSWORD_SIZE_BYTES, followed by 1 for a corporate password or 0
			// otherwise, filling the TX_DATA_SIZE buffer.
			txByteWriter.Write(_RequiredPassword.PasswordBytes, 0, Convert.ToInt32(Password.PASSWORD_SIZE_BYTES));
			txByteWriter.Write(Convert.ToByte((_RequiredPassword.IsCorporatePassword ? 1 : 0)));

			SetTXFrame(txAddress, _TXData, TX_DATA_SIZE);   // prepares TX frame to go out when Client.SendCommand is called
		}

		public override string ErrorDetails()
        {
            return string.Empty;
        }

        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {
			byte controlModeTemp = 0;

			_MsecToConfigurationMode = rxByteReader.ReadUInt32();

			controlModeTemp = rxByteReader.ReadByte();

            // Only bytes matching a listed ControlModeType are kept; any other byte becomes
            // UNKNOWN rather than an undefined enum value.
            switch (controlModeTemp)
            {
                default:
                    _ControlMode = ControlModeType.UNKNOWN;
                    break;

                case (byte)ControlModeType.INITIALIZING: _ControlMode = ControlModeType.INITIALIZING;
                    break;

                case (byte)ControlModeType.NORMAL: _ControlMode = ControlModeType.NORMAL;
                    break;

                case (byte)ControlModeType.CONFIGURATION_MODE: _ControlMode = ControlModeType.CONFIGURATION_MODE;
                    break;

                case (byte)ControlModeType.WAITING_FOR_RESET: _ControlMode = ControlModeType.WAITING_FOR_RESET;
                    break;

                case (byte)ControlModeType.SYSTEM_LOCKOUT: _ControlMode = ControlModeType.SYSTEM_LOCKOUT;
                    break;

                case (byte)ControlModeType.NORMAL_POWER_UP_AUTOMATIC: _ControlMode = ControlModeType.NORMAL_POWER_UP_AUTOMATIC;
                    break;

                case (byte)ControlModeType.CONFIGURATION_MODE_ENTERING: _ControlMode = ControlModeType.CONFIGURATION_MODE_ENTERING;
                    break;

                case (byte)ControlModeType.CONFIGURATION_MODE_EXITING: _ControlMode = ControlModeType.CONFIGURATION_MODE_EXITING;
                    break;

            }


            return ResultCode.OK;
        }
        #endregion

        public Password RequiredPassword
        {
            get { return _RequiredPassword; }
        }

        public uint MsecToConfigurationMode
        {
            get { return _MsecToConfigurationMode; }
        }

        public ControlModeType ControlMode
        {
            get { return _ControlMode; }
        }
    }
}
