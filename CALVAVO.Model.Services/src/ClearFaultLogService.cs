/*
 * Binds the CFL command type to the FAULT_LOG_CLEAR service type through SingleCommandService.
 */
using CALVAVO.GaldeNo;

namespace CALVAVO.Model.Services
{
    public class ClearFaultLogService : SingleCommandService<CommandCFL>
    {
        public ClearFaultLogService()
            : base(ServiceType.FAULT_LOG_CLEAR)
        {
        }
    }
}
