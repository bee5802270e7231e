/*
 * Reads, validates and updates the tables an NVM card keeps on its EEPROM, and reads, writes and
 * locks the stored configuration. A table of contents at address 0 points to a
 * configuration-control block, which holds the first configuration's address and a lock-status
 * byte. Each address is stored beside its bitwise complement and checked on read. Every read and
 * write needs an open connection and throws ConnectionClosedException otherwise. The locked flag
 * is cached and changes only through RefreshLockedStatus, which Lock and Unlock call after writing
 * the control block.
 */
using System;
using System.Runtime.InteropServices;
using LORVATIA.I2C;
using LORVATIA.Utilities;
namespace LORVATIA.Device
{
    public abstract class NvmChipBase : IDisposable
   {
       /// <summary>
       /// The byte-sized base type makes each pad field take exactly one byte in the packed layouts
       /// below.
       /// </summary>
       public enum SC_EnumPadding_Type_et : byte
       {
           VALUE_0 = 0,
           VALUE_1 = 1
       }

      /// <summary>
      /// Stored as the first two bytes of the table of contents, and ReadToc accepts only these two
      /// values.
      /// </summary>
      public enum Personality : ushort
      {
          PERSONALITY_INTERNAL_NVM = 0xB1,
          PERSONALITY_EXTERNAL_NVM = 0x72,
      }

      /// <summary>
      /// Packing leaves no gaps, so this marshals to 16 bytes: the two-byte personality, six
      /// address words and two pad bytes.
      /// </summary>
      [StructLayout(LayoutKind.Sequential, Pack = 1)]
      public struct NvmToc
      {
          public Personality PersonalityType;
          public UInt16 AddrOfHW_Descriptor;
          public UInt16 AddrOfHW_DescriptorINV;
          public UInt16 AddrOfDeviceData;
          public UInt16 AddrOfDeviceDataINV;
          public UInt16 AddrOfConfigControl;
          public UInt16 AddrOfConfigControlINV;
          public SC_EnumPadding_Type_et NVMTOC_Pad1;
          public SC_EnumPadding_Type_et NVMTOC_Pad2;

          /// <summary>
          /// Each complement field is filled from its address, so a table built here passes
          /// ReadToc's check. For example, 0x0060 is stored with 0xFF9F. Both pad bytes are zero.
          /// </summary>
          public NvmToc(Personality personality, ushort hardwareDescriptorAddress, ushort deviceDataAddress, ushort configurationControlAddress)
          {
              this.PersonalityType = personality;

              this.AddrOfHW_Descriptor = hardwareDescriptorAddress;
              this.AddrOfHW_DescriptorINV = (ushort)~hardwareDescriptorAddress;

              this.AddrOfDeviceData = deviceDataAddress;
              this.AddrOfDeviceDataINV = (ushort)~deviceDataAddress;

              this.AddrOfConfigControl = configurationControlAddress;
              this.AddrOfConfigControlINV = (ushort)~configurationControlAddress;

              this.NVMTOC_Pad1 = SC_EnumPadding_Type_et.VALUE_0;
              this.NVMTOC_Pad2 = SC_EnumPadding_Type_et.VALUE_0;
          }
      }

      /////////////////////////////////////////////////////////////////////
      ///                   Configuration Profile                       ///
      /////////////////////////////////////////////////////////////////////
      [StructLayout(LayoutKind.Sequential, Pack = 1)]
      protected struct ConfigurationControl
      {
         /// <summary>
         /// The packed block is 24 bytes: four address words, each followed by its complement, then
         /// the count and selection bytes with their complements, the lock-status byte and three
         /// pad bytes.
         /// </summary>
         public ushort Config1Address;
         public ushort Config1AddressINV;

         public ushort Config2Address;
         public ushort Config2AddressINV;

         public ushort Config3Address;
         public ushort Config3AddressINV;

         public ushort Config4Address;
         public ushort Config4AddressINV;

         public byte NumberOfConfigSets;
         public byte NumberOfConfigSetsINV;

         public byte SelectedConfigSet;
         public byte SelectedConfigSetINV;

         /// <summary>
         /// Bit 0 set means locked. The high nibble must be the complement of the low nibble, so
         /// bit 4 always moves opposite to bit 0; for example, 0xE1 is locked and 0xF0 is unlocked.
         /// </summary>
         public byte ConfigLockStatus;

         public SC_EnumPadding_Type_et ConfigTOC_Pad1;
         public SC_EnumPadding_Type_et ConfigTOC_Pad2;
         public SC_EnumPadding_Type_et ConfigTOC_Pad3;

         /// <summary>
         /// Complements are added for the count, the selection and each address, but the lock byte
         /// is stored as given. The caller must therefore pass a lock value whose nibbles already
         /// complement each other, or ReadConfigurationControl will reject it.
         /// </summary>
         public ConfigurationControl(byte configurationCount, byte selectedConfiguration, byte locked, ushort configuration1Address, ushort configuration2Address, ushort configuration3Address, ushort configuration4Address)
         {
                this.NumberOfConfigSets = configurationCount;
                this.NumberOfConfigSetsINV = (byte)~configurationCount;

                this.SelectedConfigSet = selectedConfiguration;
                this.SelectedConfigSetINV = (byte)~selectedConfiguration;

                this.ConfigLockStatus = locked;

                this.Config1Address = configuration1Address;
                this.Config1AddressINV = (ushort)~configuration1Address;

                this.Config2Address = configuration2Address;
                this.Config2AddressINV = (ushort)~configuration2Address;

                this.Config3Address = configuration3Address;
                this.Config3AddressINV = (ushort)~configuration3Address;

                this.Config4Address = configuration4Address;
                this.Config4AddressINV = (ushort)~configuration4Address;

                this.ConfigTOC_Pad1 = SC_EnumPadding_Type_et.VALUE_0;
                this.ConfigTOC_Pad2 = SC_EnumPadding_Type_et.VALUE_0;
                this.ConfigTOC_Pad3 = SC_EnumPadding_Type_et.VALUE_0;
         }
      }

      /// <summary>
      /// Models only the two-byte size field found at offset HeaderLength of a stored
      /// configuration. ReadConfiguration uses it to size the full read.
      /// </summary>
      [StructLayout(LayoutKind.Sequential, Pack = 1)]
      private struct ConfigurationProfile
      {
         public ushort ConfigTotalSize;
      }

      protected const ushort DEFAULT_CONFIGURATION_CONTROL_ADDRESS = 0x60;
      /// <summary>
      /// WriteConfiguration places the first configuration here when the control block records
      /// address 0.
      /// </summary>
      protected const ushort DEFAULT_CONFIG1_ADDRESS = 0x100;

      protected const int TOC_ADDRESS = 0x0000;
      /// <summary>
      /// This is the offset of the size field within a configuration. The stored size counts bytes
      /// from this offset onward, so a full read is HeaderLength plus that size.
      /// </summary>
      private const int HeaderLength = 40;

      private AtmelEeprom device;
      public AtmelEeprom EepromChip
      {
         get
         {
            return this.device;
         }
      }

      public bool IsOpen
      {
         get
         {
            return this.device.IsOpen;
         }
      }

      /// <summary>
      /// Starts false and is set only by RefreshLockedStatus, so it is stale until that runs after
      /// Open.
      /// </summary>
      private bool isLocked = false;
      public bool IsLocked
      {
         get
         {
            return this.isLocked;
         }
      }

      public NvmChipBase(AtmelEeprom eepromChip)
      {
         this.device = eepromChip;
      }

      public void Open()
      {
         this.device.Open();
      }

      public void Close()
      {
         this.device.Close();
      }

      public void Dispose()
      {
         this.Close();
      }

      /// <summary>
      /// The table of contents is reread first, so a bad personality or control address fails
      /// before the 24-byte block is read. Only the first configuration address's complement and
      /// the lock byte's nibble pairing are checked; the other addresses, the counts and the
      /// selection come back unchecked.
      /// </summary>
      protected ConfigurationControl ReadConfigurationControl()
      {
         NvmToc toc = this.ReadToc();
         byte[] configurationControlData = this.ReadBytes(toc.AddrOfConfigControl, Marshal.SizeOf(typeof(ConfigurationControl)));

         ConfigurationControl configurationControl = Struct.Deserialize<ConfigurationControl>(configurationControlData);

         // A valid pair XORs to all ones; for example, 0x0100 ^ 0xFEFF = 0xFFFF.
         if (0xFFFF != (configurationControl.Config1Address ^ configurationControl.Config1AddressINV))
         {
            throw new ConfigurationAddressException(1, configurationControl.Config1Address, configurationControl.Config1AddressINV);
         }

         // Shifting aligns the high nibble with the low one, and the XOR's low nibble is 0xF only
         // when every bit differs. For 0xE1: 0x0E ^ 0xE1 = 0xEF, and masking gives 0x0F, so the
         // byte passes.
         if ((((configurationControl.ConfigLockStatus >> 4) ^ configurationControl.ConfigLockStatus) & 0x0F) != 0x0F)
         {
            throw new InvalidLockStatusException();
         }

         return configurationControl;
      }

      /// <summary>
      /// Overwrites all 24 bytes of the block, including the lock byte, so callers pass a block
      /// they read and then changed.
      /// </summary>
      protected void WriteConfigurationControl(ConfigurationControl configurationControl)
      {
         NvmToc toc = this.ReadToc();
         this.WriteBytes(toc.AddrOfConfigControl, Struct.Serialize(configurationControl));
      }

      /// <summary>
      /// Only the personality and the control-block address pair are validated; the
      /// hardware-descriptor and device-data addresses are returned unchecked.
      /// </summary>
      public NvmToc ReadToc()
      {
         NvmToc toc = Struct.Deserialize<NvmToc>(this.ReadBytes(TOC_ADDRESS, Marshal.SizeOf(typeof(NvmToc))));
         if ((Personality.PERSONALITY_EXTERNAL_NVM != toc.PersonalityType) && (Personality.PERSONALITY_INTERNAL_NVM != toc.PersonalityType))
         {
            throw new InvalidPersonalityException();
         }

         if (0xFFFF != (toc.AddrOfConfigControl ^ toc.AddrOfConfigControlINV))
         {
            throw new ConfigurationControlAddressException(toc.AddrOfConfigControl, toc.AddrOfConfigControlINV);
         }

         return toc;
      }

      /// <summary>
      /// Writes the struct as it is, with no validation, so its complement fields must already be
      /// correct.
      /// </summary>
      protected void WriteToc(NvmToc toc)
      {
         this.WriteBytes(TOC_ADDRESS, Struct.Serialize(toc));
      }

      public byte[] ReadConfiguration()
      {
         if (!this.IsOpen)
         {
            throw new ConnectionClosedException();
         }
         ConfigurationControl configurationControl = this.ReadConfigurationControl();
         if (0xFFFF != (configurationControl.Config1Address ^ configurationControl.Config1AddressINV))
         {
            throw new InvalidOperationException("LORVATIA.LocalizedStrings.Device_NvmChipBase_ConfigurationAddressException");
         }
         // Address 0 means nothing has been stored yet; WriteConfiguration replaces it with the
         // default on the first write.
         if (configurationControl.Config1Address == 0x0000)
         {
            throw new NoStoredConfigurationException();
         }
         // The size field is read first, and then the whole configuration from its start. For
         // example, a configuration at 0x0100 with a size of 200 has its size read at 0x0128, and
         // 240 bytes are returned from 0x0100.
         byte[] profileLengthData = this.ReadBytes(configurationControl.Config1Address + HeaderLength, Marshal.SizeOf(typeof(ConfigurationProfile)));
         ConfigurationProfile profile = Struct.Deserialize<ConfigurationProfile>(profileLengthData);
         int configurationLength = HeaderLength + profile.ConfigTotalSize;
         return this.ReadBytes(configurationControl.Config1Address, configurationLength);
      }

      public void WriteConfiguration(byte[] configuration)
      {
         this.WriteConfiguration(configuration, false);
      }

      /// <summary>
      /// The lock check reads the cached flag from the last RefreshLockedStatus, not the card, and
      /// disregardLock skips the check entirely.
      /// </summary>
      public void WriteConfiguration(byte[] configuration, bool disregardLock)
      {
         if (!this.IsOpen)
         {
            throw new ConnectionClosedException();
         }
         if (!disregardLock && this.isLocked)
         {
            throw new LockedCardException();
         }
         ConfigurationControl configurationControl = this.ReadConfigurationControl();
         // On the first write, the default address 0x100 and its complement 0xFEFF go into the
         // control block before the data, so a later ReadConfiguration can find it.
         if (configurationControl.Config1Address == 0x0000)
         {
            configurationControl.Config1Address = DEFAULT_CONFIG1_ADDRESS;
            configurationControl.Config1AddressINV = (ushort)~configurationControl.Config1Address;
            this.WriteConfigurationControl(configurationControl);
         }
         this.WriteBytes(configurationControl.Config1Address, configuration);
      }

      /// <summary>
      /// Bit 0 is set and bit 4 cleared together so the nibble pairing stays valid; for example,
      /// 0xF0 becomes 0xE1. The status is then reread from the card. Because a failed reread counts
      /// as unlocked, any read problem also ends in LockFailedException.
      /// </summary>
      public void Lock()
      {
         if (!this.IsOpen)
         {
            throw new ConnectionClosedException();
         }
         ConfigurationControl control = this.ReadConfigurationControl();
         control.ConfigLockStatus |= 0x01;
         control.ConfigLockStatus &= 0xef;
         this.WriteConfigurationControl(control);
         this.RefreshLockedStatus();
         if (!this.isLocked)
         {
            throw new LockFailedException();
         }
      }

      /// <summary>
      /// The reverse of Lock, turning 0xE1 back into 0xF0. Because a failed reread counts as
      /// unlocked, a read problem here does not raise UnlockFailedException.
      /// </summary>
      public void Unlock()
      {
         if (!this.IsOpen)
         {
            throw new ConnectionClosedException();
         }
         ConfigurationControl control = this.ReadConfigurationControl();
         control.ConfigLockStatus &= 0xfe;
         control.ConfigLockStatus |= 0x10;
         this.WriteConfigurationControl(control);
         this.RefreshLockedStatus();
         if (this.isLocked)
         {
            throw new UnlockFailedException();
         }
      }

      /// <summary>
      /// Any error while reading or validating the control block, including a malformed lock byte,
      /// sets the flag to false instead of throwing. Only a closed connection throws.
      /// </summary>
      public void RefreshLockedStatus()
      {
         if (!this.IsOpen)
         {
            throw new ConnectionClosedException();
         }
         try
         {
            ConfigurationControl control = this.ReadConfigurationControl();
            this.isLocked = (control.ConfigLockStatus & 0x01) == 0x01;
         }
         catch (Exception)
         {
            /* This should only happen if there is an invalid lock status or if no card is present. */
            this.isLocked = false;
         }
      }

      /// <summary>
      /// Only the low 16 bits of address are used, so 0x10005 would read from 0x0005.
      /// </summary>
      public byte[] ReadBytes(int address, int length)
      {
         if (!this.IsOpen)
         {
            throw new ConnectionClosedException();
         }

         return this.device.Read((ushort)address, length, 100, null);
      }

      /// <summary>
      /// The whole buffer is handed to the EEPROM in one call at the full int address.
      /// </summary>
      public void WriteBytes(int address, byte[] data)
      {
         if (!this.IsOpen)
         {
            throw new ConnectionClosedException();
         }

         this.device.Write(address, data, null);
      }
   }
}
