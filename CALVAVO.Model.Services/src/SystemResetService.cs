/*
 * Sends one micro-reset command. SetResetType stores the reset type as a byte and must be called
 * before StartService, and GetResetSuccessCode reads the reply.
 */
using CALVAVO.GaldeNo;

namespace CALVAVO.Model.Services
{
    public class SystemResetService : SingleCommandService<CommandResetMicros>
    {
        public SystemResetService()
            : base(ServiceType.SYSTEM_RESET)
        {
        }

        public void SetResetType(MicrosResetType type)
        {
            Command.ResetParam = (byte) type;
        }
        public ushort GetResetSuccessCode()
        {
            return Command.GetSuccessCode();
        }
    }
}
