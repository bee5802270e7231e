/*
 * Runs IDNT through SingleCommandService as FLASH_CONTROLLER_LED; SetMsToFlash writes the duration
 * straight onto that command object.
 */
using CALVAVO.GaldeNo;

namespace CALVAVO.Model.Services
{
    public class FlashControllerLedService : SingleCommandService<CommandIDNT>
    {
        public FlashControllerLedService()
            : base(ServiceType.FLASH_CONTROLLER_LED)
        {
        }

        public void SetMsToFlash(uint ms)
        {
            Command.MSecToFlash = ms;
        }
    }
}
