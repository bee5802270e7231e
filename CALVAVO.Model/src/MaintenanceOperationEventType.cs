/*
 * Names the events that a maintenance controller reports. They cover connecting and disconnecting,
 * file upload and send success, and inspection download and upload results with their error and
 * transform-mismatch warning cases. They also cover slot list, device settings and sensor info
 * requests, firmware update outcomes and an internal error.
 */
namespace CALVAVO.Model
{

    /// <summary>
    /// Event type enumerator for the maintenance controller
    /// </summary>
    public enum MaintenanceOperationEventType
    {
        /// <summary>
        /// CONNECTED is 0 and so is the default value of this enum; the values follow declaration
        /// order up to INTERNAL_ERROR at 35.
        /// </summary>
        CONNECTED,
        DISCONNECTED, 
        FILE_UPLOAD_COMPLETED, 
        IMAGE_UPLOAD_ERROR_TIMEOUT,
        SUCCESS,
        SEND_SUCCESS,
        INSPECTION_DOWNLOAD_REQUEST_COMPLETED,
        INSPECTION_DOWNLOAD_COMPLETED,
        INSPECTION_DOWNLOAD_ERROR_TIMEOUT,
        INSPECTION_DOWNLOAD_ERROR_PARAM,
        INSPECTION_DOWNLOAD_ERROR_NO_SUCH_INSPECTION,
        INSPECTION_DOWNLOAD_ERROR_BAD_HEADER,
        INSPECTION_DOWNLOAD_ERROR_INCOMPATIBLE,
        INSPECTION_UPLOAD_REQUEST_COMPLETED,
        INSPECTION_UPLOAD_COMPLETED,
        INSPECTION_UPLOAD_ERROR_TIMEOUT,
        INSPECTION_UPLOAD_ERROR_PARAM,
        INSPECTION_SLOT_LIST_REQUEST_COMPLETED, 
        INSPECTION_SLOT_LIST_REQUEST_ERROR,
        INSPECTION_UPLOAD_ERROR_FEATURE_INCOMPATIBLE,
        INSPECTION_UPLOAD_ERROR_FEATURE_INCOMPATIBLE_REJECTED,
        /// <summary>
        /// The six TRANSFORM_MISMATCH members are warnings rather than errors, and they take the
        /// consecutive values 21 to 26.
        /// </summary>
        INSPECTION_UPLOAD_WARNING_TRANSFORM_MISMATCH_OFF_TO_ON,
        INSPECTION_UPLOAD_WARNING_TRANSFORM_MISMATCH_ON_TO_OFF,
        INSPECTION_UPLOAD_WARNING_TRANSFORM_MISMATCH_MULTIPLIER,
        INSPECTION_UPLOAD_WARNING_TRANSFORM_MISMATCH_UNIT_NAME,
        INSPECTION_UPLOAD_WARNING_TRANSFORM_MISMATCH_PRECISION,
        INSPECTION_UPLOAD_WARNING_TRANSFORM_MISMATCH_MODE,
        DEVICE_SETTINGS_DOWNLOAD_REQUEST_ERROR,
        DEVICE_SETTINGS_UPLOAD_REQUEST_ERROR,
        SENSOR_INFO_REQUEST_COMPLETED,
        SENSOR_INFO_REQUEST_ERROR,
        FW_UPDATE_PREVIEW_OK,
        FW_UPDATE_STATUS,
        FW_UPDATE_ERROR,
        FW_UPDATE_TIMEOUT,
        INTERNAL_ERROR
    }
}
