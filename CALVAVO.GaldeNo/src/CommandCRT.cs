/*
 * Sends a 2-byte request holding an input and an output bit index, set through InputBitIndex and
 * OutputBitIndex, and reads back a response time. The reply must echo both indexes before the time
 * is accepted.
 */
using System;
using System.IO;

namespace CALVAVO.GaldeNo
{
    public class CommandCRT : CommandBase
    {
		// Public constants are not accessible through interfaces, so this module used namespace constants outside of the class scope
		public static readonly byte COMMAND_ID = Convert.ToByte('\x68');
		/// <summary>
		/// 2-byte success code + two echoed index bytes + 4-byte response time = 8.
		/// </summary>
		public static readonly ushort EXPECTED_DATA_SIZE = 8;
		public static readonly ushort MAXIMUM_DATA_PAGE_SIZE = 64;

		#region Constants and Configuration
		/// <summary>
		/// The echo check reads this array at parse time, so changing an index between
		/// CreateCommand and the reply compares against the new value.
		/// </summary>
		private readonly byte[] _TXData = new byte[2];  // See CreateCommand
		#endregion

		#region Response Properties
		private uint _ResponseTimeMsec;
		#endregion

		#region Constructor
		public CommandCRT() : base(COMMAND_ID, EXPECTED_DATA_SIZE, SuccessCodeOption.INCLUDED)
		{
		}
		#endregion


		#region Method Overrides
		public override void CreateCommand(byte txAddress)
		{
			SetTXFrame(txAddress, _TXData, 2);   // prepares TX frame to go out when Client.SendCommand is called
		}

		public override string ErrorDetails()
		{
			return string.Empty;
		}

		protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
		{
			byte echoedBitIndex = 0;

			echoedBitIndex = rxByteReader.ReadByte();

            // A mismatch returns early and leaves ResponseTimeMsec at its previous value.
            if (echoedBitIndex != _TXData[0])
			{
				return ResultCode.COMMAND_RESPONSE_CRT_BIT_INDEX_INPUT_MISMATCH;
			}

			echoedBitIndex = rxByteReader.ReadByte();

			if (echoedBitIndex != _TXData[1])
			{
				return ResultCode.COMMAND_RESPONSE_CRT_BIT_INDEX_OUTPUT_MISMATCH;
			}

			_ResponseTimeMsec = rxByteReader.ReadUInt32();

			return ResultCode.OK;
		}
		#endregion

		#region Public Properties
		public byte InputBitIndex
		{
			get { return _TXData[0]; }
			set
			{
				_TXData[0] = value;
			}
		}

		public byte OutputBitIndex
		{
			get { return _TXData[1]; }
			set
			{
				_TXData[1] = value;
			}
		}

		public uint ResponseTimeMsec
		{
			get { return _ResponseTimeMsec; }
		}
		#endregion
	}
}
