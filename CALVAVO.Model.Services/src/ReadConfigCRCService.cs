/*
 * Runs a single RDC command through the single-command base and exposes the CRC, readable flag and
 * confirmed flag from its reply.
 */
using CALVAVO.GaldeNo;

namespace CALVAVO.Model.Services
{
    public class ReadConfigCRCService : SingleCommandService<CommandRDC>
    {
        public ReadConfigCRCService() : base(ServiceType.CONFIGURATION_CRC_READ)
        {
        }

        public uint CRC { get { return Command.CRC; } }
        public bool Readable { get { return Command.ConfigurationReadable; } }
        public bool Confirmed { get { return Command.ConfigurationConfirmed; } }
    }

}
