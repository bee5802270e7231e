using System;
using System.Collections.Generic;
using System.Linq;

namespace LORVATIA.Comm
{
    /// <summary>
    /// Exception that is thrown when it is about to happen not intended behavior of the code.
    /// </summary>
    public class AlreadyConfirmedException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AlreadyConfirmedException" /> class.
        /// </summary>
        public AlreadyConfirmedException()
            : base("LocalizedStrings.Comm_AlreadyConfirmedException")
        {
        }
    }

    /// <summary>
    /// Exception that is thrown when it is about to happen not intended behavior of the code.
    /// </summary>
    public class BaudRateException : ArgumentException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaudRateException" /> class.
        /// </summary>
        public BaudRateException()
            : base(GetMessage())
        {
        }

        /// <summary>
        /// The message lists the baud rates that FtdiSerialPort offers, so the user can see the
        /// values that are allowed.
        /// </summary>
        private static string GetMessage()
        {
            List<string> options = new List<string>();
            foreach (int baud in FtdiSerialPort.BaudRateOptions)
            {
                options.Add(baud.ToString());
            }
            // The options are joined with a list separator and passed as the single format
            // argument.
            return string.Format("LocalizedStrings.Comm_BaudRateException", string.Join("LocalizedStrings.ListSeparator", options.ToArray()));
        }
    }
    /// <summary>
    /// Exception that is thrown when it is about to happen not intended behavior of the code.
    /// </summary>
    public class BufferOverflowException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BufferOverflowException" /> class.
        /// </summary>
        public BufferOverflowException()
            : base("LocalizedStrings.Comm_BufferOverflowException")
        {
        }
    }

    /// <summary>
    /// Exception that is thrown when it is about to happen not intended behavior of the code.
    /// </summary>
    public class CommunicationVersionException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommunicationVersionException" /> class.
        /// </summary>
        public CommunicationVersionException()
            : base("LocalizedStrings.Comm_CommunicationVersionException")
        {
        }
    }

    /// <summary>
    /// Exception for Configuration Mode error responses from the device.
    /// </summary>
    public class ConfigurationErrorException : Exception
    {
        /// <summary>
        /// List of all possible configuration error responses.
        /// </summary>
        private enum ConfigurationErrors
        {
            /// <summary>
            /// These values map to the device's configuration error codes by position, starting at
            /// 0 for okay; inserting or reordering entries shifts every value after that point.
            /// </summary>
            CFG_OKAY,                       //!< The device's configuration is okay.
            CFG_UNUSEDDATA_ERROR,           //!< Error in range checking the last unused configuration byte.
            CFG_STATUS_ERROR,               //!< Error in status checking the physical input modes in the configuration.
            CFG_DATE_ERROR,                 //!< Configuration date error.
            CFG_TIME_ERROR,                 //!< Configuration time error.
            CFG_INITIALS_ERROR,             //!< Configuration editor's initials error.
            CFG_SIZE_ERROR,                 //!< Configuration size error.
            CFG_MASTER_ID_ERROR,            //!< Configuration master ID error.
            CFG_FORMAT_ID_ERROR,            //!< Configuration format ID error.
            CFG_NAME_LENGTH_ERROR,          //!< Configuration name length error.
            CFG_LIMIT_ERROR,                //!< Configuration L1 to L10 limit error.
            CFG_RESET_ERROR,                //!< Configuration power-up reset time error.
            CFG_POWERUP_ERROR,              //!< Configuration power-up state error.
            CFG_MUTE_ON_POWERUP_ERROR,      //!< Configuration power-up mute state error.
            CFG_OUTPUT_DELAY_ERROR,         //!< Configuration output delay error.
            CFG_OUTPUT_NAME_ERROR,          //!< Configuration output name error.
            CFG_INPUT_MAPPING_ERROR,        //!< Configuration input mapping error.
            CFG_INPUT_BACKDOOR_ERROR,       //!< Configuration input backdoor/momentary mapping error.
            CFG_INPUT_BYPASS_ERROR,         //!< Configuration input bypass error.
            CFG_INPUT_DEBOUNCE_ERROR,       //!< Configuration input debounce error.
            CFG_INPUT_NAME_ERROR,           //!< Configuration input name error.
            CFG_INPUT_TERMINAL_ERROR,       //!< Configuration input terminal/normal state error.
            CFG_INPUT_GENERIC_TYPE_ERROR,   //!< Configuration input generic device type error.
            CFG_INPUT_DEVICE_TYPE_ERROR,    //!< Configuration input device (C-108) type error.
            CFG_INPUT_SIMULTANEITY_ERROR,   //!< Configuration simultaneity error.
            CFG_INPUT_RESET_LOGIC_ERROR,    //!< Configuration reset logic error.
            CFG_INPUT_STARTUP_ERROR,        //!< Configuration startup mapping error.
            CFG_INPUT_RESET_TYPE_ERROR,     //!< Configuration reset input type error.
            CFG_INPUT_EDM_ERROR,            //!< Configuration controlled reset EDM time error.
            CFG_INPUT_RESET_MAPPING_ERROR,  //!< Configuration output reset mapping error.
            CFG_STS_MAPPING_ERROR,          //!< Configuration status mapping error.
            CFG_STS_NAME_ERROR,             //!< Configuration status name error.
            CFG_STS_OUTPUT_LIMIT_ERROR,     //!< Configuration status output limit error.
            CFG_STS_FUNCTION_ERROR,         //!< Configuration status function error.
            CFG_STS_MONITOR_ERROR,          //!< Configuration status monitor error.
            CFG_STS_OUTPUT_STATE_ERROR,     //!< Configuration status output state error.
            CFG_PADDING_ERROR,              //!< Configuration physical input padding error.
            CFG_VIRT_STS_MAPPING_ERROR,     //!< Configuration virtual status mapping error.
            /// <summary>
            /// These two entries use "//! &lt;", unlike the "//!&lt;" on the rest, so documentation
            /// tools that look for "//!&lt;" may not attach these descriptions.
            /// </summary>
            CFG_VIRT_STS_OUTPUT_LIMIT_ERROR, //! < Configuration virtual status output limit error.
            CFG_VIRT_STS_FUNCTION_ERROR,    //! < Configuration virtual status function error.
            CFG_INPUT_MUTE_DEP_BYPASS_ERROR, //!< Configuration input mute dependent bypass error.
            CFG_INPUT_DIRECTIONAL_MUTE_ERROR, //!< Configuration input directional mute error.
            CFG_INPUT_CANCEL_DELAY_TYPE_ERROR, //!< Configuration input cancel delay type error.
            CFG_INPUT_MONITORING_TIME_ERROR, //!<  Configuration input monitoring time error.
            /// <summary>
            /// Set explicitly to 44, which the implicit numbering of the entries before it also
            /// reaches, so the general error keeps its code even if entries are changed.
            /// </summary>
            CFG_ERROR = 44              //!< Unknown configuration format general/physical input error.
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationErrorException" /> class.
        /// </summary>
        /// <param name="configurationErrorCode">Configuration error code received from the device.</param>
        public ConfigurationErrorException(int configurationErrorCode)
            : base(GetMessage(configurationErrorCode))
        {
        }

        /// <summary>
        /// The error code received is not used when the message is built.
        /// </summary>
        private static string GetMessage(int errorCode)
        {
            return "";
        }
    }

    /// <summary>
    /// Exception that is thrown when it is about to happen not intended behavior of the code.
    /// </summary>
    public class ConfigurationModeException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationModeException" /> class.
        /// </summary>
        public ConfigurationModeException()
            : base("LocalizedStrings.Comm_ConfigurationModeException")
        {
        }
    }

    /// <summary>
    /// Exception that is thrown when it is about to happen not intended behavior of the code.
    /// </summary>
    public class ConfigurationReadFailedException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationReadFailedException" /> class.
        /// </summary>
        public ConfigurationReadFailedException()
            : base("LocalizedStrings.Comm_ConfigurationReadFailedException")
        {
        }
    }

    /// <summary>
    /// Exception that is thrown when it is about to happen not intended behavior of the code.
    /// </summary>
    public class CrcException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CrcException" /> class.
        /// </summary>
        public CrcException()
            : base("LocalizedStrings.Comm_CrcExceptiom")
        {
        }
    }

    /// <summary>
    /// Exception that is thrown when it is about to happen not intended behavior of the code.
    /// </summary>
    public class DisconnectedException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DisconnectedException" /> class.
        /// </summary>
        public DisconnectedException()
            : base("LocalizedStrings.Comm_DisconnectedException")
        {
        }
    }

    /// <summary>
    /// Exception that is thrown when it is about to happen not intended behavior of the code.
    /// </summary>
    public class EnterConfigurationModeFailedException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EnterConfigurationModeFailedException" /> class.
        /// </summary>
        public EnterConfigurationModeFailedException()
            : base("LocalizedStrings.Comm_EnterConfigurationModeFailedException")
        {
        }
    }

    /// <summary>
    /// Exception that is thrown when the number of bytes does not match what is expected.
    /// </summary>
    public class ExtraDataException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtraDataException" /> class.
        /// </summary>
        public ExtraDataException()
            : base("LocalizedStrings.Comm_ExtraDataException")
        {
        }
    }

    /// <summary>
    /// Exception that is thrown when it is about to happen not intended behavior of the code.
    /// </summary>
    public class GenericException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GenericException" /> class.
        /// </summary>
        public GenericException()
            : base("LocalizedStrings.Comm_GenericException")
        {
        }
    }

    /// <summary>
    /// Exception that is thrown when the I2C connection handle is bad.
    /// </summary>
    public class HandleException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HandleException" /> class.
        /// </summary>
        public HandleException()
            : base("LocalizedStrings.Comm_HandleException")
        {
        }
    }

    /// <summary>
    /// Exception that is thrown when it is about to happen not intended behavior of the code.
    /// </summary>
    internal class HardwareInformationIDException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HardwareInformationIDException" /> class.
        /// </summary>
        public HardwareInformationIDException()
        {
        }

        /// <summary>
        /// Exception that is thrown when it is about to happen not intended behavior of the code.
        /// </summary>
        public class HardwareInformationVariationFlagException : Exception
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="HardwareInformationVariationFlagException" /> class.
            /// </summary>
            public HardwareInformationVariationFlagException()
                : base("LocalizedStrings.Comm_HardwareInformationMasterIDException")
            {
            }
        }
    }

    /// <summary>
    /// Exception that is thrown when it is about to happen not intended behavior of the code.
    /// </summary>
    public class HardwareInformationNVMException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HardwareInformationNVMException" /> class.
        /// </summary>
        public HardwareInformationNVMException()
            : base("LocalizedStrings.Comm_HardwareInformationReadException")
        {
        }
    }

    /// <summary>
    /// Exception that is thrown when it is about to happen not intended behavior of the code.
    /// </summary>
    public class HardwareInformationVariationFlagException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HardwareInformationVariationFlagException" /> class.
        /// </summary>
        public HardwareInformationVariationFlagException()
            : base("LocalizedStrings.Comm_HardwareInformationVariationFlagException")
        {
        }
    }

    /// <summary>
    /// Exception that is thrown when illegal data is sent to the device.
    /// </summary>
    public class IllegalDataException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IllegalDataException" /> class.
        /// </summary>
        public IllegalDataException()
            : base("LocalizedStrings.Comm_IllegalDataException")
        {
        }
    }

    /// <summary>
    /// Exception that is thrown when it is about to happen not intended behavior of the code.
    /// </summary>
    public class IllegalExpansionException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IllegalExpansionException" /> class.
        /// </summary>
        public IllegalExpansionException()
            : base("LocalizedStrings.Comm_IllegalExpansionException")
        {
        }
    }

    /// <summary>
    /// Exception that is thrown when the device receives unknown request message.
    /// </summary>
    public class IllegalParameterException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IllegalParameterException" /> class.
        /// </summary>
        public IllegalParameterException()
            : base("LocalizedStrings.Comm_IllegalParameterException")
        {
        }
    }

    /// <summary>
    /// Exception that is thrown when it is about to happen not intended behavior of the code.
    /// </summary>
    public class InvmWriteFailedException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvmWriteFailedException" /> class.
        /// </summary>
        public InvmWriteFailedException()
            : base("LocalizedStrings.Comm_InvmWriteFailedException")
        {
        }
    }

    /// <summary>
    /// Exception that is thrown when it is about to happen not intended behavior of the code.
    /// </summary>
    public class LeaveConfigurationModeFailedException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LeaveConfigurationModeFailedException" /> class.
        /// </summary>
        public LeaveConfigurationModeFailedException()
            : base("LocalizedStrings.Comm_LeaveConfigurationModeFailedException")
        {
        }
    }

    /// <summary>
    /// Exception thrown when the master ID received from the device is not supported.
    /// </summary>
    public class MasterIdException : Exception
    {
        /// <summary>
        /// Constructs a MasterIdException.
        /// </summary>
        public MasterIdException()
            : base("LocalizedStrings.Comm_MasterIdException")
        {
        }
    }

    /// <summary>
    /// Exception the is thrown when no ACK is received from the I2C interface.
    /// </summary>
    public class MissingAckException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MissingAckException" /> class.
        /// </summary>
        public MissingAckException()
            : base("LocalizedStrings.Comm_MissingAckException")
        {
        }
    }

    /// <summary>
    /// Exception that is thrown when expected data is missing.
    /// </summary>
    public class MissingDataException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MissingDataException" /> class.
        /// </summary>
        public MissingDataException()
            : base("LocalizedStrings.Comm_MissingDataException")
        {
        }
    }

    /// <summary>
    /// Exception that is thrown when NACK error responses are received from the device.
    /// </summary>
    public class NackException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NackException" /> class.
        /// </summary>
        /// <param name="nackReason">Reason that the request was nacked.</param>
        public NackException(NackErrors nackReason)
            : base(string.Format("LocalizedStrings.Comm_NackException", nackReason.ToString(), (int)nackReason))
        {
        }
    }

    /// <summary>
    /// Exception that is thrown when it is about to happen not intended behavior of the code.
    /// </summary>
    public class NVMReadErrorException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NVMReadErrorException" /> class.
        /// </summary>
        public NVMReadErrorException()
            : base("LocalizedStrings.Comm_NVMReadErrorException")
        {
        }
    }

    /// <summary>
    /// Exception that is thrown when it is about to happen not intended behavior of the code.
    /// </summary>
    public class OldConfigurationFormatException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OldConfigurationFormatException" /> class.
        /// </summary>
        public OldConfigurationFormatException()
            : base("LocalizedStrings.Comm_OldConfigurationFormatException")
        {
        }
    }

    /// <summary>
    /// Exception that is thrown when it is about to happen not intended behavior of the code.
    /// </summary>
    public class PasswordChangeFailedException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PasswordChangeFailedException" /> class.
        /// </summary>
        public PasswordChangeFailedException()
            : base("LocalizedStrings.Comm_PasswordChangeFailedException")
        {
        }
    }

    /// <summary>
    /// Exception that is thrown when it is about to happen not intended behavior of the code.
    /// </summary>
    public class PasswordException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PasswordException" /> class.
        /// </summary>
        public PasswordException()
            : base("LocalizedStrings.Comm_PasswordException")
        {
        }
    }

    /// <summary>
    /// Exception that is thrown when the response code received is not expected for the sent request.
    /// </summary>
    public class ResponseCodeException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResponseCodeException" /> class.
        /// </summary>
        /// <param name="enumText">Enum name of the received response.</param>
        /// <param name="responseCode">Value of the received response.</param>
        public ResponseCodeException(string enumText, int responseCode)
            : base(string.Format("LocalizedStrings.Comm_ResponseCodeException", enumText, responseCode))
        {
        }
    }

    /// <summary>
    /// Exception that is thrown when the response for the sent request is malformed.
    /// </summary>
    public class ResponseFormatException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResponseFormatException" /> class.
        /// </summary>
        /// <param name="request">Request message that was sent to the device.</param>
        /// <param name="response">Response message that was received from the device.</param>
        public ResponseFormatException(Request request, string response)
            : base(string.Format("LocalizedStrings.Comm_ResponseFormatException", request.ToString(), response))
        {
        }
    }

    /// <summary>
    /// Exception that is thrown when the status code received is not expected for the sent request.
    /// </summary>
    public class StatusCodeException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StatusCodeException" /> class.
        /// </summary>
        /// <param name="enumText">Enum name of the received status.</param>
        /// <param name="statusCode">Value of the received status.</param>
        public StatusCodeException(string enumText, int statusCode)
            : base(string.Format("LocalizedStrings.Comm_StatusCodeException", enumText, statusCode))
        {
        }
    }

    /// <summary>
    /// Exception that is thrown if too many NACKs are received after resending a message.
    /// </summary>
    public class TooManyNacksException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TooManyNacksException" /> class.
        /// </summary>
        public TooManyNacksException()
            : base("LocalizedStrings.Comm_TooManyNacksException")
        {
        }
    }

    /// <summary>
    /// Exception thrown when it is about to happen not intended behavior of the code.
    /// </summary>
    public class UnneededNormalizationException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnneededNormalizationException" /> class.
        /// </summary>
        public UnneededNormalizationException()
            : base("LocalizedStrings.Comm_UnneededNormalizationException")
        {
        }
    }

    /// <summary>
    /// Exception thrown when a part's date code doesn't match its capabilities.
    /// </summary>
    internal class UnsupportedDateCodeException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnsupportedDateCodeException" /> class.
        /// </summary>
        /// <param name="exMsg">Exception message.</param>
        public UnsupportedDateCodeException(string exMsg)
            : base(string.Format("LocalizedStrings.Comm_UnsupportedDateCodeException", exMsg))
        {
        }
    }

    /// <summary>
    /// Exception thrown when a hardware ID isn't compatible with a feature.
    /// </summary>
    internal class UnsupportedHwIdException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnsupportedHwIdException" /> class.
        /// </summary>
        /// <param name="exMsg">Exception message.</param>
        public UnsupportedHwIdException(string exMsg)
            : base(string.Format("LocalizedStrings.Comm_UnsupportedHwIdException", exMsg))
        {
        }
    }

    /// <summary>
    /// Exception thrown when a MAC address isn't compatible with a feature.
    /// </summary>
    internal class UnsupportedMACAddressException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnsupportedMACAddressException" /> class.
        /// </summary>
        /// <param name="exMsg">Exception message.</param>
        public UnsupportedMACAddressException(string exMsg)
            : base(string.Format("LocalizedStrings.Comm_UnsupportedMACAddressException", exMsg))
        {
        }
    }

    /// <summary>
    /// Exception thrown when a serial number isn't compatible with a feature.
    /// </summary>
    public class UnsupportedSerialNumberException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnsupportedSerialNumberException" /> class.
        /// </summary>
        /// <param name="exMsg">Exception message.</param>
        public UnsupportedSerialNumberException(string exMsg)
            : base(string.Format("LocalizedStrings.Comm_UnsupportedSerialNumberException", exMsg))
        {
        }
    }
}
