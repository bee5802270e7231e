/*
 * Sends one RDI command through the single-command base and exposes the MAC address from its
 * reply.
 */
using CALVAVO.GaldeNo;

namespace CALVAVO.Model.Services
{
    public class ReadMACAddressService : SingleCommandService<CommandRDI>
    {
        public ReadMACAddressService() : base(ServiceType.MAC_ADDRESS_READ)
        {
        }
		
        public Networking2.MACAddress MACAddress { get { return Command.MACAddress; } }
    }

}
