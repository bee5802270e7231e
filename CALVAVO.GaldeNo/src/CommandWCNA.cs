/*
 * Writes a controller name to the device as a fixed 32-byte ASCII field padded with zero bytes,
 * and the reply payload is not inspected. SetControllerName accepts names of up to 31 characters;
 * for a longer name it returns false and keeps the earlier name. CreateCommand serializes whatever
 * name is stored, which is an empty name by default.
 */
using System;
using System.Linq;
using System.IO;
using System.Text;

namespace CALVAVO.GaldeNo
{
	public class CommandWCNA : CommandBase
	{
        public static readonly byte COMMAND_ID = 0x9C;

        public static readonly ushort EXPECTED_DATA_SIZE = 2;
        public static readonly ushort TX_DATA_SIZE = 32;
		public static readonly int MAX_CONTROLLER_NAME_LENGTH = 31;

        private readonly byte[] _TXData = new byte[TX_DATA_SIZE];

        private String _ControllerName = "";

        public CommandWCNA()
            : base(COMMAND_ID,
                    EXPECTED_DATA_SIZE,
                    CommandBase.SuccessCodeOption.INCLUDED)
        {
        }

		public bool SetControllerName(string name)
		{
			//verify size.
			if (name.Length <= MAX_CONTROLLER_NAME_LENGTH)
			{
				_ControllerName = name;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Always reports OK and leaves the reply bytes unread.
		/// </summary>
		protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
		{
			return ResultCode.OK;
		}

		public override void CreateCommand(byte txAddress)
		{
			// serialize the Controller name to the txData array
			BinaryWriter TXFrame = new BinaryWriter(new MemoryStream(this._TXData, 0, TX_DATA_SIZE));
			byte[] bytes = Encoding.ASCII.GetBytes(this._ControllerName);
			TXFrame.Write(bytes);

			//padding with zero(null)
			int paddingSize = CommandWCNA.MAX_CONTROLLER_NAME_LENGTH + 1 - bytes.Length;
			// Padding fills the rest of the 32 bytes. A 4-character name gives 4 bytes plus 28
			// zeros, and a 31-character name still ends with one zero byte.
			if (paddingSize < 0)
				throw new ArgumentException("CommandWCNA: Hash length is > max size.");

			byte[] paddingValue = Enumerable.Repeat((byte)0, paddingSize).ToArray(); //assign default value with null.
			if (paddingValue.Length != paddingSize)
				throw new ArgumentException("CommandWCNA: Hash padding failed");

			TXFrame.Write(paddingValue);
			SetTXFrame(txAddress, _TXData, TX_DATA_SIZE);
		}

		public override String ErrorDetails()
		{
			return string.Empty;
		}

		
    }
}
