using System;
using System.IO;
using System.Threading;

namespace CALVAVO.GaldeNo
{
	/// <summary>
	/// Sends the configuration CRC and the notes CRC as two little-endian uint values, 8 bytes in
	/// total. Both must be set before CreateCommand is called.
	/// </summary>
	public class CommandCFM : CommandBase
	{
		// Public constants are not accessible through interfaces, so this module used namespace constants outside of the class scope
		public static readonly byte COMMAND_ID = Convert.ToByte('\x91');
		public static readonly ushort EXPECTED_DATA_SIZE = 2;
		public static readonly ushort TX_DATA_SIZE = 8;

		#region Constants and Configuration
		private byte[] _TXData = new byte[TX_DATA_SIZE];  
		#endregion

		#region Response Properties
		private uint _CRCConfiguration;
		private uint _CRCNotes;
		#endregion

		#region Constructor
		public CommandCFM() : base(COMMAND_ID, EXPECTED_DATA_SIZE, SuccessCodeOption.INCLUDED)
		{
		}
		#endregion

		#region Method Overrides
		public override void CreateCommand(byte txAddress)
		{
			BinaryWriter txByteWriter = new BinaryWriter(new MemoryStream(_TXData, 0, TX_DATA_SIZE));

			txByteWriter.Write(_CRCConfiguration);
			txByteWriter.Write(_CRCNotes);

			SetTXFrame(txAddress, _TXData, TX_DATA_SIZE);   // prepares TX frame to go out when Client.SendCommand is called
		}

		public override string ErrorDetails()
		{
			return string.Empty;
		}

		/// <summary>
		/// Blocks the calling thread for 500 ms on every successful reply.
		/// </summary>
		protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
		{
            // sleep for a bit before Leaving so it has time to finish everything
            Thread.Sleep(500);
			return ResultCode.OK;
		}
		#endregion

		#region Properties
		public uint CRCConfiguration
		{
			get { return _CRCConfiguration; }
			set { _CRCConfiguration = value; }
		}

		public uint CRCNotes
		{
			get { return _CRCNotes; }
			set { _CRCNotes = value; }
		}
		#endregion
	}
}
