using LORVATIA.I2C;

namespace LORVATIA.Device
{
    /// <summary>
    /// External device EEPROM chip (Mini-XM "PN-121(121-000601) Rev 02")
    /// </summary>
    public class ExternalNvmChip : NvmChipBase
    {
        /// <summary>
        /// Default I2C address of this device.
        /// </summary>
        public const byte ChipAddress = 0;

        /// <summary>
        /// Initializes a new instance of the ExternalNvmChip class.
        /// </summary>
        /// <param name="eepromChip">AT EEPROM chip.</param>
        public ExternalNvmChip(AtmelEeprom eepromChip) : base(eepromChip)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ExternalNvmChip class.
        /// </summary>
        /// <param name="connection">Connection to the I2C port.</param>
        public ExternalNvmChip(FtdiI2CDevice connection)
            : this(new AtmelEeprom(ChipAddress, connection))
        {
        }

        /// <summary>
        /// Initializes a new instance of the ExternalNvmChip class.
        /// </summary>
        /// <param name="locationId">Location ID of the I2C device.</param>
        public ExternalNvmChip(uint locationId)
            : this(new FtdiI2CDevice(locationId))
        {
        }

        /// <summary>
        /// Check if the device NVM has been formatted initially.
        /// </summary>
        /// <returns>True if formatted; otherwise, false.</returns>
        public bool CheckIfFormatted()
        {
            // Reading the table of contents over a closed connection cannot succeed, so this fails
            // early with a specific exception instead.
            if (!IsOpen)
            {
                throw new ConnectionClosedException();
            }

            // A chip counts as formatted only when its table of contents names the external NVM
            // personality; any other personality type, including one left by a different use of
            // the chip, reads as unformatted.
            return Personality.PERSONALITY_EXTERNAL_NVM == ReadToc().PersonalityType;
        }

        /// <summary>
        /// Format the device NVM setting an initial configuration.
        /// </summary>
        public void Format()
        {
            // The table of contents is written first, so that a later CheckIfFormatted sees the
            // external NVM personality even if the configuration control write after it fails.
            WriteToc(new NvmToc(Personality.PERSONALITY_EXTERNAL_NVM, 0, 0, DEFAULT_CONFIGURATION_CONTROL_ADDRESS));
            // After the table of contents, the configuration control block is given its initial
            // values.
            WriteConfigurationControl(new ConfigurationControl(1, 1, 0xF0, 0, 0, 0, 0));
            // Locked status is refreshed last, so that it is derived from the configuration
            // control just written and not from whatever the chip held before.
            RefreshLockedStatus();
        }

        public void OpenFileAndWriteConfiguration(string filename, bool disregardLock)
        {
        }
    }
}
