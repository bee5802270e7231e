/*
 * Sends one WFI command under the system-reset service type. SetFlexBlockInfo must be called
 * before StartService, which sends the command, and GetSuccessCode reads the reply.
 */
using CALVAVO.GaldeNo;
using CALVAVO.Device;

namespace CALVAVO.Model.Services
{
    public class ResetFlexBlockService : SingleCommandService<CommandWFI>
    {
        public ResetFlexBlockService()
            : base(ServiceType.SYSTEM_RESET)
        {
        }

        public void SetFlexBlockInfo(FlexBlockInfo info)
        {
            Command.SetFlexBlockInfo(info);
        }
        public ushort GetSuccessCode()
        {
            return Command.GetSuccessCode();
        }
    }
}
