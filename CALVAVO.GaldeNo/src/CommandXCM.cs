using System;
using System.IO;
using System.Threading;

namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// A command to exit configuration mode
    /// </summary>
	public class CommandXCM : CommandBase
	{
        public static readonly byte COMMAND_ID = 0x94;
        public static readonly ushort EXPECTED_DATA_SIZE = 2;

        private ushort _SuccessCode;

        public CommandXCM() :
            base(COMMAND_ID, EXPECTED_DATA_SIZE, SuccessCodeOption.EXCLUDED) { }

        public override void CreateCommand(byte txAddress)
        {
            // This command carries no payload, only the address and command ID.
            SetTXFrame(txAddress, null, 0);
        }

        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {
            _SuccessCode = rxByteReader.ReadUInt16();

            //Changing configuration on a product with a DX80 upgraded to 8.0 or higher sometimes 
            //causes the module to send exit config to the device before it reboots into app mode.
            //If exit config was sent, it will interrupt the device while it tries to apply changes. 
            //In sort, if a device was sent exit configuration right after the product sent the exit
            //configuration command, system configuration would fail. To make sure the device is fully
            //ready to exit configuration, we will wait for half a second.
            Thread.Sleep(500);

            return ResultCode.OK;
        }

        /// <summary>
        /// Returns 1 when the success code is 0, 0 when it is 24, and -1 for any other code.
        /// </summary>
        public Int16 IsExitConfigCompleted()
        {
            if (_SuccessCode == 0)
            {
                return 1;
            }
            else if (_SuccessCode == 24)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        public override string ErrorDetails() =>
            string.Empty;
    }
}
