/*
 * Binds the shared NVM chip logic to an EEPROM at chip address 0, building the I2C connection from
 * a bare location ID when needed.
 */
using LORVATIA.I2C;
namespace LORVATIA.Device
{
    public class InternalNvmChip : NvmChipBase
   {
      public const byte ChipAddress = 0;

      public InternalNvmChip(AtmelEeprom eepromChip)
         : base(eepromChip)
      {
      }

      public InternalNvmChip(FtdiI2CDevice connection)
         : this(new AtmelEeprom(ChipAddress, connection))
      {
      }

      public InternalNvmChip(uint locationId)
         : this(new FtdiI2CDevice(locationId))
      {
      }
   }
}
