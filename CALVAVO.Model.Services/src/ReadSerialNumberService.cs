/*
 * Sends one serial-number read and exposes the value through the command's GetSerialNumberValue.
 */
using CALVAVO.GaldeNo;

namespace CALVAVO.Model.Services
{
    public class ReadSerialNumberService : SingleCommandService<CommandRUS>
    {
        public ReadSerialNumberService()
            : base(ServiceType.READ_SERIAL_NUMBER)
        {
        }

        public uint SerialNumber => Command.GetSerialNumberValue();
    }
}
