/*
 * Sends one protocol-ID read and exposes the ID the controller replies with.
 */
using CALVAVO.GaldeNo;

namespace CALVAVO.Model.Services
{
    public class ReadProtocolIDService : SingleCommandService<CommandPPI>
    {
        public ReadProtocolIDService()
            : base(ServiceType.PROTOCOL_ID_READ)
        {
        }

        public uint ProtocolID => Command.ProtocolID;
    }
}
