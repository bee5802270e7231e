/*
 * Maps an error code to an ordered sequence of troubleshooting actions through one switch inside
 * an iterator method. RuntimeError.Create calls Determine and copies the result into a list, and
 * that copy is when the switch actually runs, because an iterator does no work until it is
 * enumerated. Stacked case labels let groups of related codes yield identical advice. Every
 * branch, the default included, yields at least one action, so the sequence is never empty.
 */
namespace CALVAVO.Model.ErrorHandling
{
  /// <summary>
  /// Holds only the static Determine method and keeps no state of its own.
  /// </summary>
  public class RecommendedActions
  {
    /// <summary>
    /// Returns a lazily evaluated sequence, and each enumeration runs the switch again for the same
    /// code. The order of the yields is the order in which RuntimeError.DetailedDescription lists
    /// the actions. Example: E_PROTOCOL_TOO_LOW yields two items, a newer sensor firmware first and
    /// then an older user interface.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<RecommendedActionType> Determine(ErrorCodeType errorCode)
    {
      // Each case ends with break, which ends the iterator after its yields. C# forbids falling
      // from one non-empty case into the next, so stacked labels are the only way codes share a
      // body here.
      switch (errorCode)
      {
          // The too-low and too-high protocol cases mirror each other: each pairs a newer version
          // on one side with an older version on the other, with the two sides swapped.
          case ErrorCodeType.E_PROTOCOL_TOO_LOW:
              yield return RecommendedActionType.SENSOR_FIRMWARE_NEWER_VERSION_REQUIRED;
              yield return RecommendedActionType.USER_INTERFACE_OLDER_VERSION_REQUIRED;
              break;
          case ErrorCodeType.E_PROTOCOL_TOO_HIGH:
              yield return RecommendedActionType.USER_INTERFACE_NEWER_VERSION_REQUIRED;
              yield return RecommendedActionType.SENSOR_FIRMWARE_OLDER_VERSION_REQUIRED;
              break;
          // A failed ping yields seven checks, working outward from the sensor's power and cables,
          // through network equipment and the adapter, to the sensor's IP and subnet. The
          // connection group below uses the same order but adds uniqueness, ping and firewall
          // checks.
          case ErrorCodeType.E_SENSOR_PING_FAILED:
              yield return RecommendedActionType.SENSOR_VERIFY_ENERGIZED;
              yield return RecommendedActionType.SENSOR_VERIFY_CABLES_CONNECTED;
              yield return RecommendedActionType.NETWORK_EQUIPMENT_VERIFY_ENERGIZED;
              yield return RecommendedActionType.NETWORK_EQUIPMENT_VERIFY_CABLES_CONNECTED;
              yield return RecommendedActionType.NETWORK_ADAPTER_VERIFY_PROPERLY_CONFIGURED;
              yield return RecommendedActionType.ETHERNET_VERIFY_SENSOR_IP_ADDRESS_VALID;
              yield return RecommendedActionType.ETHERNET_VERIFY_SENSOR_SUBNET_VALID;
              break;
          // Eighteen connect-failure and connection-lost codes share ten checks. The ping check
          // comes ninth, after the address settings, and the firewall check comes last.
          case ErrorCodeType.E_CONNECTION_FAILED_SOCKET_NULL:
          case ErrorCodeType.E_CONNECTION_FAILED_SOCKET_CLOSED:
          case ErrorCodeType.E_CONNECTION_FAILED_TIMEOUT:
          case ErrorCodeType.E_CONNECTION_FAILED_EXCEPTION_POLL:
          case ErrorCodeType.E_CONNECTION_FAILED_EXCEPTION_BEGIN_CONNECT:
          case ErrorCodeType.E_CONNECTION_FAILED_EXCEPTION_BEGIN_SEND:
          case ErrorCodeType.E_CONNECTION_FAILED_EXCEPTION_BEGIN_RECEIVE:
          case ErrorCodeType.E_CONNECTION_FAILED_EXCEPTION_READ_BYTES:
          case ErrorCodeType.E_CONNECTION_FAILED_EXCEPTION_IS_COMPLETED:
          case ErrorCodeType.E_CONNECTION_FAILED_EXCEPTION_END_RECEIVE:
          case ErrorCodeType.E_CONNECTION_FAILED_EXCEPTION_CLIENT_CONNECTED:
          case ErrorCodeType.E_CONNECTION_LOST_SOCKET_NULL:
          case ErrorCodeType.E_CONNECTION_LOST_SOCKET_CLOSED:
          case ErrorCodeType.E_CONNECTION_LOST_ZERO_BYTE_READ:
          case ErrorCodeType.E_CONNECTION_LOST_COMPLETION_FLAG:
          case ErrorCodeType.E_CONNECTION_LOST_EXCEPTION:
          case ErrorCodeType.E_CONNECTION_LOST_EXCEPTION_ASYNCH_CONNECT_CALLBACK:
          case ErrorCodeType.E_CONNECTION_LOST_EXCEPTION_ASYNCH_RECEIVE_CALLBACK:
              yield return RecommendedActionType.SENSOR_VERIFY_ENERGIZED;
              yield return RecommendedActionType.SENSOR_VERIFY_CABLES_CONNECTED;
              yield return RecommendedActionType.NETWORK_EQUIPMENT_VERIFY_ENERGIZED;
              yield return RecommendedActionType.NETWORK_EQUIPMENT_VERIFY_CABLES_CONNECTED;
              yield return RecommendedActionType.NETWORK_ADAPTER_VERIFY_PROPERLY_CONFIGURED;
              yield return RecommendedActionType.ETHERNET_VERIFY_SENSOR_IP_ADDRESS_VALID;
              yield return RecommendedActionType.ETHERNET_VERIFY_SENSOR_IP_ADDRESS_UNIQUE;
              yield return RecommendedActionType.ETHERNET_VERIFY_SENSOR_SUBNET_VALID;
              yield return RecommendedActionType.ETHERNET_VERIFY_PING_SUCCESSFULL;
              yield return RecommendedActionType.FIREWALL_VERIFY_NO_FIREWALL_EXCLUSIONS;
              break;
          // Losses caused by the state machine point to the sensor itself rather than the network:
          // a stall check first, then a supported-version check.
          case ErrorCodeType.E_CONNECTION_LOST_STATE_MACHINE:
          case ErrorCodeType.E_CONNECTION_LOST_STATE_MACHINE_ZERO_BYTES_NEEDED:
              yield return RecommendedActionType.SENSOR_VERIFY_NOT_STALLED;
              yield return RecommendedActionType.SENSOR_VERIFY_SUPPORTED_VERSION;
              break;
          // Keep-alive expiry, receive and transmit timeouts, parse errors and overruns share two
          // actions: link speed and duplex first, then a stall check.
          case ErrorCodeType.E_CONNECTION_LOST_KEEP_ALIVE_EXPIRED:
          case ErrorCodeType.E_CONNECTION_RECEIVE_TIMED_OUT_NO_DATA:
          case ErrorCodeType.E_CONNECTION_RECEIVE_TIMED_OUT_PARTIAL_DATA:
          case ErrorCodeType.E_CONNECTION_RECEIVE_PARSING_ERROR:
          case ErrorCodeType.E_CONNECTION_RECEIVE_OVERRUN:
          case ErrorCodeType.E_CONNECTION_RECEIVE_TIMED_OUT_UNKNOWN_STATE:
          case ErrorCodeType.E_CONNECTION_TRANSMIT_TIMED_OUT_NO_DATA:
          case ErrorCodeType.E_CONNECTION_TRANSMIT_TIMED_OUT_PARTIAL_DATA:
              yield return RecommendedActionType.NETWORK_ADAPTER_VERIFY_NETWORK_LINK_SPEED_AND_DUPLEX;
              yield return RecommendedActionType.SENSOR_VERIFY_NOT_STALLED;
              break;
          // No listener on the sensor leads only to compatibility checks, for firmware and then
          // for the device.
          case ErrorCodeType.E_CONNECTION_REFUSED_NO_LISTENER:
              yield return RecommendedActionType.ETHERNET_VERIFY_SENSOR_FIRMWARE_COMPATIBILITY;
              yield return RecommendedActionType.ETHERNET_VERIFY_DEVICE_COMPATIBILITY;
              break;
          // An existing connection leads to checking for another client, then for a duplicate IP
          // address.
          case ErrorCodeType.E_CONNECTION_REFUSED_ALREADY_CONNECTED:
              yield return RecommendedActionType.ETHERNET_VERIFY_NO_OTHER_CLIENT_CONNECTED;
              yield return RecommendedActionType.ETHERNET_VERIFY_SENSOR_IP_ADDRESS_UNIQUE;
              break;
          // Ten internal channel errors start with a newer user interface and end with
          // reconnecting to the sensor.
          case ErrorCodeType.E_CONNECTION_ERROR_SEND_BUFFER_EXCEPTION_PREPARE:
          case ErrorCodeType.E_CONNECTION_ERROR_SEND_BUFFER_INVALID_BYTES_NEEDED:
          case ErrorCodeType.E_CONNECTION_ERROR_EXCEPTION_CHANNEL_STATUS_UPDATE:
          case ErrorCodeType.E_CONNECTION_ERROR_EXCEPTION_CHANNEL_LOG_UPDATE:
          case ErrorCodeType.E_CONNECTION_ERROR_EXCEPTION_FIRED_EVENT_PORT_STATE:
          case ErrorCodeType.E_CONNECTION_ERROR_EXCEPTION_FIRED_EVENT_CAPTURE:
          case ErrorCodeType.E_CONNECTION_ERROR_EXCEPTION_FIRED_EVENT_PROTOCOL:
          case ErrorCodeType.E_CONNECTION_ERROR_EXCEPTION_KEEP_ALIVE_CHECK:
          case ErrorCodeType.E_CONNECTION_ERROR_EXCEPTION_FORMAT_REQUEST:
          case ErrorCodeType.E_CONNECTION_ERROR_ASYNCH_RECEIVE_CALLBACK_OVERLAPPED:
              yield return RecommendedActionType.USER_INTERFACE_NEWER_VERSION_REQUIRED;
              yield return RecommendedActionType.ETHERNET_VERIFY_DEVICE_COMPATIBILITY;
              yield return RecommendedActionType.ETHERNET_VERIFY_SENSOR_FIRMWARE_COMPATIBILITY;
              yield return RecommendedActionType.FIREWALL_VERIFY_EMULATOR_SETUP;
              yield return RecommendedActionType.USER_INTERFACE_RECONNECT_TO_SENSOR;
              break;
          // A release mismatch asks both sides to match, the user interface first.
          case ErrorCodeType.E_RELEASE_TYPE_MISMATCH:
              yield return RecommendedActionType.USER_INTERFACE_MATCHING_RELEASE_REQUIRED;
              yield return RecommendedActionType.SENSOR_FIRMWARE_MATCHING_RELEASE_REQUIRED;
              break;
          // Each manifest error yields a single action: a bad prefix asks for another file, and a
          // version too low or too high reuses the older or newer user-interface actions.
          case ErrorCodeType.E_FIRMWARE_UPDATE_MANIFEST_PREFIX_INVALID:
              yield return RecommendedActionType.FIRMWARE_UPDATE_SELECT_VALID_FILE;
              break;
          case ErrorCodeType.E_FIRMWARE_UPDATE_MANIFEST_VERSION_TOO_LOW:
              yield return RecommendedActionType.USER_INTERFACE_OLDER_VERSION_REQUIRED;
              break;
          case ErrorCodeType.E_FIRMWARE_UPDATE_MANIFEST_VERSION_TOO_HIGH:
              yield return RecommendedActionType.USER_INTERFACE_NEWER_VERSION_REQUIRED;
              break;
          // All sixteen display-refresh failures yield only a reconnect to the sensor.
          case ErrorCodeType.E_DISPLAY_REFRESH_UNHANDLED_EXCEPTION:
          case ErrorCodeType.E_DISPLAY_REFRESH_INVALID_CAPTURED_INSPECTION:
          case ErrorCodeType.E_DISPLAY_REFRESH_EXCEPTION_CHILD_VMS_CREATE:
          case ErrorCodeType.E_DISPLAY_REFRESH_EXCEPTION_CHILD_VMS_RELEASE:
          case ErrorCodeType.E_DISPLAY_REFRESH_EXCEPTION_INSPECTION_DATA_VALUES_ATTACH:
          case ErrorCodeType.E_DISPLAY_REFRESH_EXCEPTION_INSPECTION_DATA_VALUES_DETACH:
          case ErrorCodeType.E_DISPLAY_REFRESH_EXCEPTION_INSPECTION_CREATE:
          case ErrorCodeType.E_DISPLAY_REFRESH_EXCEPTION_INSPECTION_UPDATE_INPUTS:
          case ErrorCodeType.E_DISPLAY_REFRESH_EXCEPTION_INSPECTION_UPDATE_RESULTS:
          case ErrorCodeType.E_DISPLAY_REFRESH_EXCEPTION_DISPLAY_IMAGE_UPDATE:
          case ErrorCodeType.E_DISPLAY_REFRESH_EXCEPTION_ANNOTATION_PIXEL_UPDATE:
          case ErrorCodeType.E_DISPLAY_REFRESH_EXCEPTION_ANNOTATION_PIXEL_SELECTED_TOOL:
          case ErrorCodeType.E_DISPLAY_REFRESH_EXCEPTION_ANNOTATION_VECTOR_UPDATE:
          case ErrorCodeType.E_DISPLAY_REFRESH_EXCEPTION_ANNOTATION_VECTOR_UPDATE_TOOL:
          case ErrorCodeType.E_DISPLAY_REFRESH_EXCEPTION_ANNOTATION_VECTOR_CLEAR:
          case ErrorCodeType.E_DISPLAY_REFRESH_EXCEPTION_ANNOTATION_RELEASE_ELEMENTS:
              yield return RecommendedActionType.USER_INTERFACE_RECONNECT_TO_SENSOR;
              break;
          // File errors each map to one action, matching the codes that HandleFileIOException
          // registers.
          case ErrorCodeType.E_SYSTEM_IO_EXCEPTION:
              yield return RecommendedActionType.FILE_SYSTEM_PERMISSIONS;
              break;
          case ErrorCodeType.E_INVALID_FILE_FORMAT:
              yield return RecommendedActionType.FILE_SYSTEM_VERIFY_VALID_FILE;
              break;
          case ErrorCodeType.E_MAX_TOOLS_REACHED:
              yield return RecommendedActionType.REMOVE_TOOLS;
              break;
          case ErrorCodeType.E_INSPECTION_LOG_SELECTION_EXCEPTION:
              yield return RecommendedActionType.USER_INTERFACE_NEWER_VERSION_REQUIRED;
              break;
          // Five emulator descriptor and start-up codes ask for a reinstall first, then an
          // emulator firewall check.
          case ErrorCodeType.E_EMULATOR_DESCRIPTOR_INVALID:
          case ErrorCodeType.E_EMULATOR_NOT_AVAILABLE:
          case ErrorCodeType.E_EMULATOR_STARTUP_TIMEOUT:
          case ErrorCodeType.E_EMULATOR_STARTUP_EXCEPTION:
          case ErrorCodeType.E_EMULATOR_BEGIN_READ_EXCEPTION:
              yield return RecommendedActionType.USER_INTERFACE_REINSTALL;
              yield return RecommendedActionType.FIREWALL_VERIFY_EMULATOR_SETUP;
              break;
          // The four kill failures yield only a computer reboot.
          case ErrorCodeType.E_EMULATOR_KILL_EXCEPTION_WIN32:
          case ErrorCodeType.E_EMULATOR_KILL_EXCEPTION_NOT_SUPPORTED:
          case ErrorCodeType.E_EMULATOR_KILL_EXCEPTION_INVALID_OPERATION:
          case ErrorCodeType.E_EMULATOR_KILL_EXIT_TIMEOUT:
              yield return RecommendedActionType.REBOOT_COMPUTER;
              break;
          // An emulator already in use first asks to close the other instance, with a reboot as
          // the fallback.
          case ErrorCodeType.E_EMULATOR_ALREADY_IN_USE:
              yield return RecommendedActionType.USER_INTERFACE_CLOSE_OTHER_INSTANCE_RUNNING_EMULATOR;
              yield return RecommendedActionType.REBOOT_COMPUTER;
              break;
          // The four maintenance timeouts reuse the ten-step connection list, but they open with a
          // sensor reboot instead of the energized check.
          case ErrorCodeType.E_MAINTEVENT_IMAGE_UPLOAD_ERROR_TIMEOUT:
          case ErrorCodeType.E_MAINTEVENT_INSPECTION_DOWNLOAD_ERROR_TIMEOUT:
          case ErrorCodeType.E_MAINTEVENT_INSPECTION_UPLOAD_ERROR_TIMEOUT:
          case ErrorCodeType.E_MAINTEVENT_FW_UPDATE_TIMEOUT:
              yield return RecommendedActionType.SENSOR_REBOOT;
              yield return RecommendedActionType.SENSOR_VERIFY_CABLES_CONNECTED;
              yield return RecommendedActionType.NETWORK_EQUIPMENT_VERIFY_ENERGIZED;
              yield return RecommendedActionType.NETWORK_EQUIPMENT_VERIFY_CABLES_CONNECTED;
              yield return RecommendedActionType.NETWORK_ADAPTER_VERIFY_PROPERLY_CONFIGURED;
              yield return RecommendedActionType.ETHERNET_VERIFY_SENSOR_IP_ADDRESS_VALID;
              yield return RecommendedActionType.ETHERNET_VERIFY_SENSOR_IP_ADDRESS_UNIQUE;
              yield return RecommendedActionType.ETHERNET_VERIFY_SENSOR_SUBNET_VALID;
              yield return RecommendedActionType.ETHERNET_VERIFY_PING_SUCCESSFULL;
              yield return RecommendedActionType.FIREWALL_VERIFY_NO_FIREWALL_EXCLUSIONS;
              break;
          // Six download, upload and internal maintenance errors escalate from reconnecting, to
          // rebooting, to trying the latest firmware and then the latest user interface.
          case ErrorCodeType.E_MAINTEVENT_INSPECTION_DOWNLOAD_ERROR_PARAM:
          case ErrorCodeType.E_MAINTEVENT_INSPECTION_DOWNLOAD_ERROR_NO_SUCH_INSPECTION:
          case ErrorCodeType.E_MAINTEVENT_INSPECTION_DOWNLOAD_ERROR_BAD_HEADER:
          case ErrorCodeType.E_MAINTEVENT_INSPECTION_DOWNLOAD_ERROR_INCOMPATIBLE:
          case ErrorCodeType.E_MAINTEVENT_INSPECTION_UPLOAD_ERROR_PARAM:
          case ErrorCodeType.E_MAINTEVENT_INTERNAL_ERROR:
              yield return RecommendedActionType.USER_INTERFACE_RECONNECT_TO_SENSOR;
              yield return RecommendedActionType.SENSOR_REBOOT;
              yield return RecommendedActionType.SENSOR_FIRMWARE_TRY_LATEST_VERSION;
              yield return RecommendedActionType.USER_INTERFACE_TRY_LATEST_VERSION;
              break;
          // The generic industrial-protocol NAK and the feature-incompatible upload error have
          // separate labels but identical bodies.
          case ErrorCodeType.E_INDUSTRIALPROTOCOL_MAP_GENERIC_NAK:
              yield return RecommendedActionType.SENSOR_FIRMWARE_TRY_LATEST_VERSION;
              yield return RecommendedActionType.USER_INTERFACE_TRY_LATEST_VERSION;
              break;
          case ErrorCodeType.E_MAINTEVENT_INSPECTION_UPLOAD_ERROR_FEATURE_INCOMPATIBLE:
              yield return RecommendedActionType.SENSOR_FIRMWARE_TRY_LATEST_VERSION;
              yield return RecommendedActionType.USER_INTERFACE_TRY_LATEST_VERSION;
              break;
          // A firmware update that fails because other clients are connected yields only the check
          // for another client.
          case ErrorCodeType.PAYLOAD_TYPE_FW_UPDATE_FAIL_CLIENTS_CONNECTED:
              yield return RecommendedActionType.ETHERNET_VERIFY_NO_OTHER_CLIENT_CONNECTED;
              break;
          // A firmware-update timeout yields three sensor steps. The maintenance firmware-update
          // error below keeps these three and adds the nine network checks from the timeout group
          // above.
          case ErrorCodeType.E_FIRMWARE_UPDATE_TIMEOUT:
              yield return RecommendedActionType.SENSOR_VERIFY_ENERGIZED;
              yield return RecommendedActionType.SENSOR_VERIFY_NOT_STALLED;
              yield return RecommendedActionType.SENSOR_REBOOT;
              break;
          case ErrorCodeType.E_MAINTEVENT_FW_UPDATE_ERROR:
              yield return RecommendedActionType.SENSOR_VERIFY_ENERGIZED;
              yield return RecommendedActionType.SENSOR_VERIFY_NOT_STALLED;
              yield return RecommendedActionType.SENSOR_REBOOT;
              yield return RecommendedActionType.SENSOR_VERIFY_CABLES_CONNECTED;
              yield return RecommendedActionType.NETWORK_EQUIPMENT_VERIFY_ENERGIZED;
              yield return RecommendedActionType.NETWORK_EQUIPMENT_VERIFY_CABLES_CONNECTED;
              yield return RecommendedActionType.NETWORK_ADAPTER_VERIFY_PROPERLY_CONFIGURED;
              yield return RecommendedActionType.ETHERNET_VERIFY_SENSOR_IP_ADDRESS_VALID;
              yield return RecommendedActionType.ETHERNET_VERIFY_SENSOR_IP_ADDRESS_UNIQUE;
              yield return RecommendedActionType.ETHERNET_VERIFY_SENSOR_SUBNET_VALID;
              yield return RecommendedActionType.ETHERNET_VERIFY_PING_SUCCESSFULL;
              yield return RecommendedActionType.FIREWALL_VERIFY_NO_FIREWALL_EXCLUSIONS;
              break;
          // Six device-side firmware-update failures yield only a sensor reboot.
          case ErrorCodeType.PAYLOAD_TYPE_FW_UPDATE_FAIL_INTERNAL_NOT_RUNNING:
          case ErrorCodeType.PAYLOAD_TYPE_FW_UPDATE_FAIL_INTERNAL_MAILBOX:
          case ErrorCodeType.PAYLOAD_TYPE_FW_UPDATE_FAIL_INTERNAL_TASK_UNRESPONSIVE:
          case ErrorCodeType.PAYLOAD_TYPE_FW_UPDATE_FAIL_PREPARING_FLASH:
          case ErrorCodeType.PAYLOAD_TYPE_FW_UPDATE_FAIL_SAVING_TO_FLASH:
          case ErrorCodeType.PAYLOAD_TYPE_FW_UPDATE_FAIL_BOOT_UPDATING:
              yield return RecommendedActionType.SENSOR_REBOOT;
              break;
          // Any code without a case lands here. Unmapped codes therefore yield the
          // customer-support action alone rather than an empty sequence.
          default:
              yield return RecommendedActionType.SUPPORT_CALL_CUSTOMER_SUPPORT;
              break;
      }
    }
  }
}
