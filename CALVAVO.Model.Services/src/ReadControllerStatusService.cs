/*
 * Sends one DSD command through the single-command base and exposes the control mode from its
 * reply.
 */
using CALVAVO.GaldeNo;

namespace CALVAVO.Model.Services
{
    public class ReadControllerStatusService : SingleCommandService<CommandDSD>
    {
        public ReadControllerStatusService() : base(ServiceType.CONTROLLER_STATUS_READ)
        {
        }

        public ControlModeType ControlMode { get { return Command.ControlMode; } }
    }

}
