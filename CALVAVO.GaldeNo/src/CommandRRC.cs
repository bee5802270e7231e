/*
 * Sends a request with no payload and stores the fixed-layout reply in fields that the getters and
 * ErrorDetails read. CreateCommand frames an empty request. ProcessResponsePayload fills the
 * header fields and the test-case array, and each later reply overwrites them. Before any reply is
 * processed, every value reads as zero.
 */
using System;
using System.IO;
using System.Text;

namespace CALVAVO.GaldeNo
{
	/// <summary>
	/// Reads rule-check results; ErrorDetails formats the fields of the last reply for display.
	/// </summary>
	public class CommandRRC : CommandBase
	{
		public static readonly byte COMMAND_ID = 0x99;

		public static readonly ushort EXPECTED_DATA_SIZE = 40;

		private byte _RegionID;
		private byte _FieldID;
		private byte _ErrorID;
		private byte _InstanceIndex;
		private ushort _OffsetLocation;
		/// <summary>
		/// Allocated once and overwritten in place by each reply, so a reference taken from
		/// TestCaseBitArray also shows the data of later replies.
		/// </summary>
		private byte[] _TestCaseBitArray=new byte[32];
		public CommandRRC()
			: base(COMMAND_ID,
					EXPECTED_DATA_SIZE,
					CommandBase.SuccessCodeOption.INCLUDED)
		{
		}
		public override void CreateCommand(byte txAddress)
		{
			// Null data with length 0 frames a request that carries no payload bytes.
			SetTXFrame(txAddress, null, 0);

		}
		public override string ErrorDetails()
		{
			// Lists the header fields but not the test-case bits, showing whatever the last reply
			// held, or zeros before any reply.
			StringBuilder details = new StringBuilder();
			details.AppendLine("Region ID :" + _RegionID.ToString());
			details.AppendLine("Field ID :" + _FieldID.ToString());
			details.AppendLine("Error ID :" + _ErrorID.ToString());
			details.AppendLine("Instance Index :" + _InstanceIndex.ToString());
			details.AppendLine("Offset Location :" + _OffsetLocation.ToString());
			return details.ToString();

		}

		protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
		{
			// Six header bytes precede 32 test-case bytes.
			_RegionID = rxByteReader.ReadByte();//1+  b 0-1
			_FieldID = rxByteReader.ReadByte();//1+  b 1-2
			_ErrorID = rxByteReader.ReadByte();//1+  b 2-3
			_InstanceIndex = rxByteReader.ReadByte();//1+ b 3-4
			// BinaryReader reads the low byte first, so the bytes 0x10 0x02 give 0x0210, which is
			// 528.
			_OffsetLocation = rxByteReader.ReadUInt16(); //2     b 4-6
			// 32 bytes give 256 test-case bits.
			for (int i = 0; i < 32; i++)
			{
				_TestCaseBitArray[i] = rxByteReader.ReadByte();
			}
			return ResultCode.OK;

		}
#region Properties
		public Boolean RuleViolationDetected
		{
			get
			{
				// Any nonzero error ID counts as a detected rule violation.
				return _ErrorID != 0;
			}
		}
		public byte RegionID
		{
			get {return _RegionID;}
		}
		public byte FieldID
		{
			get {return _FieldID;}
		}
		public byte ErrorID
		{
			get {return _ErrorID;}
		}
		public byte InstanceIndex
		{
			get {return _InstanceIndex;}
		}
		public byte[] TestCaseBitArray
		{
			get { return _TestCaseBitArray; }
		}
#endregion
	}
}
