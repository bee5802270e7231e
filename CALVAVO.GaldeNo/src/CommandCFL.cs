using System;
using System.IO;

namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// Command with no data. The reply holds only the 2-byte success code, which the base class
    /// checks.
    /// </summary>
    public class CommandCFL : CommandBase
    {
		// Public constants are not accessible through interfaces, so this module used namespace constants outside of the class scope
		public static readonly byte COMMAND_ID = Convert.ToByte('\x41');
		public static readonly ushort EXPECTED_DATA_SIZE = 2;

		#region Constructor
		public CommandCFL() : base(COMMAND_ID, EXPECTED_DATA_SIZE, SuccessCodeOption.INCLUDED)
		{
		}
		#endregion

		#region Method Overrides
		public override void CreateCommand(byte txAddress)
		{
			SetTXFrame(txAddress, null, 0);   // prepares TX frame to go out when Client.SendCommand is called
		}

		public override string ErrorDetails()
		{
			return string.Empty;
		}

		protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
		{
			return ResultCode.OK;
		}
		#endregion
	}
}
