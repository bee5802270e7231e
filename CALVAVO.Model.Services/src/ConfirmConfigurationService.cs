/*
 * Runs CFM through SingleCommandService as CONFIGURATION_CONFIRM and exposes the command's two CRC
 * values. The properties read and write the command object itself and keep no copy of their own.
 */
using CALVAVO.GaldeNo;

namespace CALVAVO.Model.Services
{
    public class ConfirmConfigurationService : SingleCommandService<CommandCFM>
    {
        public ConfirmConfigurationService()
            : base(ServiceType.CONFIGURATION_CONFIRM)
        {
        }

        public uint CRCConfiguration
        {
            get { return Command.CRCConfiguration; }
            set { Command.CRCConfiguration = value; }
        }

        public uint CRCNotes
        {
            get { return Command.CRCNotes; }
            set { Command.CRCNotes = value; }
        }
    }
}
