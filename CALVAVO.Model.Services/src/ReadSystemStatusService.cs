/*
 * Sends one system-status read and exposes the reply's GSS data object as SystemStatusData.
 */
using CALVAVO.GaldeNo;

namespace CALVAVO.Model.Services
{
    public class ReadSystemStatusService : SingleCommandService<CommandGSS>
    {
        public ReadSystemStatusService()
            : base(ServiceType.READ_CONTROLLER_STATUS)
        {
        }

        public DataCmdGSS SystemStatusData => Command.GssData;
    }
}
