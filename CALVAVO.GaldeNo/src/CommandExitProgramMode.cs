/*
 * Sends the exit-program-mode request, which has no payload, and treats any reply body as success.
 * The public constructor fixes the success-code option. The private constructor forwards an
 * optional list of success-code exemptions to CommandBase and can only be called from inside this
 * class.
 */
using System.Collections.Generic;
using System.IO;

namespace CALVAVO.GaldeNo
{
    public class CommandExitProgramMode : CommandBase
    {
        public static readonly byte COMMAND_ID = 0x2F;

        public static readonly ushort EXPECTED_DATA_SIZE = 2;    

        public CommandExitProgramMode()
            :base(COMMAND_ID, EXPECTED_DATA_SIZE, SuccessCodeOption.INCLUDED)
        {        
        }

        private CommandExitProgramMode(byte commandID, ushort rxExpectedDataSize, SuccessCodeOption successCodeOption, List<SuccessCodeType> successCodeExemptions = null)
            : base(commandID, rxExpectedDataSize, successCodeOption, successCodeExemptions)
        {
        }

        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {
            // Nothing beyond what CommandBase handles is decoded, so this always reports OK.
            return ResultCode.OK;
        }

        public override void CreateCommand(byte txAddress)
        {          
            SetTXFrame(txAddress);
        }

        public override string ErrorDetails()
        {
            return string.Empty;
        }
    }
}
