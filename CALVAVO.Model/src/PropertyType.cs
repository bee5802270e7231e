
/*
 * Lists the kinds of configurable property an element can carry, mostly grouped by prefix.
 * BOOLEAN_ marks flags, ENUMERATION_ mode choices, NODE_INPUT_ and NODE_OUTPUT_ connection points,
 * SELECTION_ references to other items, TEXT_STRING_ text and TIME_LIMIT_ durations. Settings
 * blocks, dates, ranges and device-specific kinds fill the rest.
 */
namespace CALVAVO.Model
{
    /// <summary>
    /// No member has an explicit value, so CIRCUIT is 0 and also default(PropertyType), and every
    /// later member takes its position as its number.
    /// </summary>
    public enum PropertyType
    {
        CIRCUIT,
        SAFETY_OUTPUT_DELAY,
        ONE_SHOT_DELAY,
        /// <summary>
        /// The BOOLEAN_ kinds run from 3 to 15 here, but four more sit at 100, 101, 108 and 109, so
        /// boolean kinds cannot be found by one numeric range.
        /// </summary>
        BOOLEAN_ENABLE_STARTUP_TEST,
        BOOLEAN_HAS_DISPLAY,
        BOOLEAN_HAS_ETHERNET,
        BOOLEAN_HAS_ANALOG_INPUT,
        BOOLEAN_INPUT_ACTIVE_LOCKOUT,
        BOOLEAN_IS_EXPANDABLE,
        BOOLEAN_MONITORED_RESET,
        BOOLEAN_MUTE_ON_POWER_UP,
        BOOLEAN_PROFINET_ENABLED,
        BOOLEAN_MANUAL_UPSTROKE_SETTING,
        BOOLEAN_HAS_CLOSED_LOOP_OUTPUT_CONTROL,
        BOOLEAN_IS_SINGLE_SIGNAL_INITIATION,
        BOOLEAN_IS_PRESS_DUAL_PRESSURE,
        CREATION_DATE,
        /// <summary>
        /// The ENUMERATION_ kinds take 17 to 24 here; ENUMERATION_FLASHING_RATE and
        /// ENUMERATION_INPUT_CLASS sit apart at 105 and 106.
        /// </summary>
        ENUMERATION_MUTING_MODE,
        ENUMERATION_BYPASS_OVERRIDE_MODE,
        ENUMERATION_OUTPUT_CONTROL,
        ENUMERATION_POWER_UP_MODE,
        ENUMERATION_SIGNAL_CONVENTION,
        ENUMERATION_SIMULTANEITY,
        ENUMERATION_ISDSENSORTYPE,
        ENUMERATION_ONESHOT_MODE,
        ETHERNET_SETTINGS,
        MODBUS_SETTINGS,
        EIP_PCCC_SETTINGS,
        LOCATION_MASTER,
        LOCATION_REFERENCES,
        /// <summary>
        /// NODE_EMPTY is 30. Node inputs follow from 31 to 60 and node outputs from 61 to 66, so
        /// those two groups are contiguous.
        /// </summary>
        NODE_EMPTY,
        NODE_INPUT_PRIMARY,
        NODE_INPUT_THC,
        NODE_INPUT_MUTE_PAIR_1,
        NODE_INPUT_MUTE_PAIR_2,
        NODE_INPUT_MUTE_ENABLE,
        NODE_INPUT_BYPASS,
        NODE_INPUT_ESRP,
        NODE_INPUT_ENABLING_DEVICE,
        NODE_INPUT_SET,
        NODE_INPUT_RESET,
        NODE_INPUT_RESET_ENABLE,
        NODE_INPUT_JOG,
        NODE_INPUT_AVM,
        NODE_INPUT_EDM,
        NODE_INPUT_CANCEL_DELAY,
        NODE_INPUT_LATCH_RESET,
        NODE_INPUT_FAULT_RESET,
        NODE_INPUT_PRESS_CONTROL_TOS,
        NODE_INPUT_PRESS_CONTROL_BOS,
        NODE_INPUT_PRESS_CONTROL_MODE,
        NODE_INPUT_MODE_RUN,
        NODE_INPUT_MODE_INCH_UP,
        NODE_INPUT_MODE_INCH_DOWN,
        NODE_INPUT_PRESS_CONTROL_INPUTS,
        NODE_INPUT_PRESS_CONTROL_PIP,
        NODE_INPUT_PRESS_CONTROL_SQS,
        NODE_INPUT_PRESS_CONTROL_MUTSAFETY,
        NODE_INPUT_PRESS_CONTROL_FOOTPEDAL,
        NODE_INPUT_PRESS_CONTROL_PRESSURE,
        NODE_INPUT_PRESS_CONTROL_MUTE_SENSOR,
        NODE_OUTPUT_PRIMARY,
        NODE_OUTPUT_SECONDARY,
        NODE_OUTPUT_UP,
        NODE_OUTPUT_DOWN,
        NODE_OUTPUT_HIGH,
        NODE_OUTPUT_LOW,
        PROJECT_DATE,
        SELECTION_BYPASS_BLOCK,
        SELECTION_LINK_TO_SAFETY_OUTPUT,
        SELECTION_MUTING_BLOCK,
        SELECTION_MANUAL_RESET_INPUT,
        SELECTION_MODULE,
        SELECTION_INPUT,
        SELECTION_RESET_OPTIONS,
        SELECTION_SAFETY_OUTPUT,
        SELECTION_VIRTUAL_INPUT_BITINDEX,
        SELECTION_VIRTUAL_RESET_BITINDEX,
        SELECTION_VIRTUAL_STATUS_OUTPUT_NUMBER,
        SELECTION_FUNCTION_BLOCK,
        SELECTION_PROFINET_LOCATION,
        SELECTION_PRESS_FUNCTION_BLOCK,
        TEXT_STRING_AUTHOR,
        TEXT_STRING_CONFIGURATION_NAME,
        TEXT_STRING_NAME,
        TEXT_STRING_NOTE,
        TEXT_STRING_PROJECT_NAME,
        /// <summary>
        /// The TIME_LIMIT_ kinds are contiguous, from 87 to 95.
        /// </summary>
        TIME_LIMIT_BYPASS,
        TIME_LIMIT_DEBOUNCE_CLOSED_OPEN,
        TIME_LIMIT_DEBOUNCE_OPEN_CLOSED,
        TIME_LIMIT_MAXIMUM_ENABLING,
        TIME_LIMIT_MUTING,
        TIME_LIMIT_MUTING_END_DELAY,
        TIME_LIMIT_DELAY,
        TIME_LIMIT_INCH_PERIOD,
        TIME_LIMIT_INCH_DUTY_CYCLE,
        VALUE_RANGE,
        VOLTAGE_RANGE,
        ACTUATION_CODE,
        NETWORK_TIMEOUT,
        BOOLEAN_IS24VOLTAGEMODEL,
        BOOLEAN_DISABLETESTPULSE,
        ISD_CHANNEL,
        ISD_SENSOR,
        PRESS_CONTROL_COLOR_CONFIG,
        ENUMERATION_FLASHING_RATE,
        ENUMERATION_INPUT_CLASS,
        CLOSED_LOOP_OUTPUTS,
        BOOLEAN_HAS_ISD,
        BOOLEAN_ETHERCAT_ENABLED,
        /// <summary>
        /// SELECTION_ETHERCAT_LOCATION is 110, apart from the other SELECTION_ kinds at 68 to 81.
        /// The two members after it take 111 and 112, so new kinds belong at the end.
        /// </summary>
        SELECTION_ETHERCAT_LOCATION,
        /// <summary>
        /// Named by the XML reader, which lets an owner lack it; no property here has this type.
        /// </summary>
        SafetyOutputStatusRecordNumber,
        /// <summary>
        /// Node type the node-visibility editor leaves visible when its row is hidden; no property here has this type.
        /// </summary>
        BasicFunctionBlocks
    }
}
