using System;

namespace LORVATIA.Device
{
    public class ConfigurationAddressException : Exception
    {
        public ConfigurationAddressException(int configuration, ushort address, ushort inverse)
            : base(string.Format("LORVATIA.LocalizedStrings.Device_ConfigurationAddressException_Message", configuration, address, inverse)) { }
    }

    public class ConfigurationControlAddressException : Exception
    {
        public ConfigurationControlAddressException(ushort address, ushort inverse)
            : base(string.Format("LORVATIA.LocalizedStrings.Device_ConfigurationControlAddressException_Message", address, inverse)) { }
    }

    public class ConnectionClosedException : Exception
    {
        public ConnectionClosedException()
            : base("LORVATIA.LocalizedStrings.Device_ConnectionClosedException_Message") { }
    }

    public class DeviceNotFoundException : Exception
    {
        /// <summary>
        /// The parameterless form passes an empty string as the detail.
        /// </summary>
        public DeviceNotFoundException() : this(string.Empty) { }

        public DeviceNotFoundException(string message)
            : base(string.Format("LORVATIA.LocalizedStrings.Device_DeviceNotFoundException_Message", message)) { }
    }

    public class FormatFailedException : Exception
    {
        public FormatFailedException() : base(string.Format("LORVATIA.LocalizedStrings.Device_FormatFailedException_Message", string.Empty)) { }

        /// <summary>
        /// innerException.Message is read here, so a null innerException throws
        /// NullReferenceException.
        /// </summary>
        public FormatFailedException(Exception innerException)
            : base(string.Format("LORVATIA.LocalizedStrings.Device_FormatFailedException_Message", innerException.Message), innerException) { }
    }

    /// <summary>
    /// Carries only the default Exception message.
    /// </summary>
    public class InvalidLockStatusException : Exception
    {
    }

    public class InvalidPersonalityException : Exception
    {
        public InvalidPersonalityException()
            : base("LORVATIA.LocalizedStrings.Device_InvalidPersonalityException_Message") { }
    }

    public class LockedCardException : Exception
    {
        public LockedCardException()
            : base("LORVATIA.LocalizedStrings.Device_LockedCardException_Message") { }
    }

    public class LockFailedException : Exception
    {
        public LockFailedException()
            : base("LORVATIA.LocalizedStrings.Device_LockFailedException_Message") { }
    }

    public class MissingResponseException : Exception
    {
        public MissingResponseException()
            : base("LORVATIA.LocalizedStrings.Device_MissingResponseException_Message") { }
    }

    public class NoCardException : Exception
    {
        public NoCardException()
            : base("LORVATIA.LocalizedStrings.Device_NoCardException_Message") { }
    }

    public class NoStoredConfigurationException : Exception
    {
        public NoStoredConfigurationException()
            : base("LORVATIA.LocalizedStrings.Device_NoStoredConfigurationException_Message") { }
    }

    public class NotInitializedException : Exception
    {
        public NotInitializedException()
            : base("LORVATIA.LocalizedStrings.Device_NotInitializedException_Message") { }
    }

    public class ObuiConfigurationModeException : Exception
    {
        public ObuiConfigurationModeException()
            : base("LORVATIA.LocalizedStrings.Device_ObuiConfigurationModeException") { }
    }

    public class UnlockFailedException : Exception
    {
        public UnlockFailedException()
            : base("LORVATIA.LocalizedStrings.Device_UnlockFailedException_Message") { }
    }
}
