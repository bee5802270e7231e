using CALVAVO.GaldeNo;
using CALVAVO.Networking;
using CALVAVO.Model.Property;
using CALVAVO.Device;

namespace CALVAVO.Model.Services
{
    /// <summary>
    /// Writes the controller name to the controller.
    /// </summary>
    public class WriteNetworkControllerNameService : SingleCommandService<CommandWCNA>
    {

        /// <summary>
        /// Single-command service: the name is only staged in the CWNA command and is sent when the
        /// service runs.
        /// </summary>
        public WriteNetworkControllerNameService() : base(ServiceType.WRITE_CONTROLLER_NAME) { }

        /// <summary>
        /// Assigns the controller name string.
        /// </summary>
        /// <param name="name">Controller name string.</param>
        public bool SetControllerName(string name)
        {
            // Returns the command's own acceptance result; a false result means the name was not
            // staged.
            return Command.SetControllerName (name);
        }
    }
}
