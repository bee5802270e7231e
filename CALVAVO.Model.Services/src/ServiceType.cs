namespace CALVAVO.Model.Services
{
    /// <summary>
    /// The job a service does; each name has a SERVICETYPE_ text key for the user interface.
    /// </summary>
    public enum ServiceType
    {
        SERVICE_UNKNOWN,
        CONFIGURATION_CONFIRM,
        CONFIGURATION_CRC_READ,
        CONFIGURATION_FROM_CONTROLLER,
        CONFIGURATION_MODE_ENTER,
        CONFIGURATION_MODE_EXIT,
        CONFIGURATION_RULE_CHECKS,
        CONFIGURATION_TO_CONTROLLER,
        CONTROLLER_STATUS_READ,
        FAULT_LOG_CLEAR,
        FAULT_LOG_READ,
        FIRMWARE_UPDATE,
        FIRMWARE_UPDATE_COMPATIBILITY_CHECK,
        FLASH_CONTROLLER_LED,
        LISTENER_SERIAL_PORT,
        LIVE_MODE,
        MAC_ADDRESS_READ,
        MODEL_INFORMATION_READ,
        NETWORK_LOGIN,
        NETWORK_SETTINGS_READ,
        NETWORK_SETTINGS_WRITE,
        PASSWORD_SETTINGS_READ,
        PASSWORD_SETTINGS_WRITE,
        PROTOCOL_ID_READ,
        READ_CONTROLLER_NAME,
        READ_CONTROLLER_STATUS,
        READ_FLEX_BLOCK,
        READ_ISD,
        READ_SERIAL_NUMBER,
        SIMULATION_MODE,
        SYSTEM_RESET,
        USER_CONFIRM,
        USER_CONFIRM_ENTER_CONFIG,
        WRITE_CONTROLLER_NAME,
        WRITE_FLEX_BLOCK,
        /// <summary>
        /// Completion the send-configuration dialog closes on; no service here reports it.
        /// </summary>
        UPDATE_BAUD_RATE
    }
}
