/*
 * Runs RCNA through SingleCommandService as READ_CONTROLLER_NAME; ControllerName returns whatever
 * that command object currently holds.
 */
using CALVAVO.GaldeNo;

namespace CALVAVO.Model.Services
{
    public class ReadNetworkControllerNameService : SingleCommandService<CommandRCNA>
    {

        public ReadNetworkControllerNameService()
            : base(ServiceType.READ_CONTROLLER_NAME)
        {

        }

        public string ControllerName { get { return this.Command.ControllerName; } }

    }
}
