/*
 * Enumerates every kind of element a configuration can hold. The kinds are grouped as safety and
 * non-safety inputs, status outputs, logic gates, function blocks, safety outputs, module, project
 * and virtual non-safety inputs, followed by further groups of kinds. No member has an explicit
 * value, so each member's number is its position counted from 0, and inserting a member anywhere
 * but the end shifts every later number.
 */
using System.Collections.Generic;

namespace CALVAVO.Model
{
    /// <summary>
    /// List of element types
    /// </summary>
    public enum ElementType
    {
        /// <summary>
        /// The first member is 0 and therefore default(ElementType), so a field of this type left
        /// unset reads as an emergency stop input. None is not 0; its value is 74.
        /// </summary>
        SAFETY_INPUT_EMERGENCY_STOP,
        SAFETY_INPUT_BUS_MONITOR,
        SAFETY_INPUT_ISD_DEVICE,
        SAFETY_INPUT_GATE_SWITCH,
        SAFETY_INPUT_OPTICAL_SENSOR,
        SAFETY_INPUT_TWO_HAND_CONTROL,
        SAFETY_INPUT_SAFETY_MAT,
        SAFETY_INPUT_PROTECTIVE_STOP,
        SAFETY_INPUT_EXTERNAL_DEVICE_MONITORING,
        SAFETY_INPUT_ROPE_PULL,
        SAFETY_INPUT_ENABLING_DEVICE,
        SAFETY_INPUT_MUTING_SENSOR_PAIR,
        SAFETY_INPUT_BYPASS_SWITCH,
        SAFETY_INPUT_ADJUSTABLE_VALVE_MONITOR,
        SAFETY_INPUT_PRESS_CONTROL_MUTE_SENSOR,
        SAFETY_INPUT_PRESS_CONTROL_SQS,
        SAFETY_INPUT_FOOT_PEDAL,
        SAFETY_INPUT_CYCLE_INITIATION,

        /// <summary>
        /// Non-safety inputs take 18 to 21. The virtual versions further down keep the same order
        /// (manual reset, on/off, mute enable, cancel off delay), so each virtual value is its
        /// plain value plus 43. For example, NON_SAFETY_INPUT_MANUAL_RESET is 18 and
        /// VIRTUAL_NON_SAFETY_INPUT_MANUAL_RESET is 61.
        /// </summary>
        NON_SAFETY_INPUT_MANUAL_RESET,
        NON_SAFETY_INPUT_ON_OFF,
        NON_SAFETY_INPUT_MUTE_ENABLE,
        NON_SAFETY_INPUT_CANCEL_OFF_DELAY,

        STATUS_OUTPUT_BYPASS,
        STATUS_OUTPUT_MUTE,
        STATUS_OUTPUT_OUTPUT_DELAY_IN_PROGRESS,
        STATUS_OUTPUT_SYSTEM_LOCKOUT,
        STATUS_OUTPUT_TRACK_INPUT,
        STATUS_OUTPUT_TRACK_INPUT_FAULT,
        STATUS_OUTPUT_TRACK_INPUT_FAULT_ALL,
        STATUS_OUTPUT_TRACK_INPUT_GROUP1,
        STATUS_OUTPUT_TRACK_INPUT_GROUP2,
        STATUS_OUTPUT_TRACK_INPUT_GROUP3,
        STATUS_OUTPUT_TRACK_OUTPUT,
        STATUS_OUTPUT_TRACK_OUTPUT_FAULT,
        STATUS_OUTPUT_TRACK_OUTPUT_FAULT_ALL,
        STATUS_OUTPUT_TRACK_OUTPUT_LOGICAL_STATE,
        STATUS_OUTPUT_WAITING_FOR_MANUAL_RESET,
        STATUS_OUTPUT_TRACK_FUNCTION_BLOCK,
        STATUS_OUTPUT_TRACK_PRESS_FUNCTION_BLOCK,

        LOGIC_BLOCK_NOT,
        LOGIC_BLOCK_AND,
        LOGIC_BLOCK_OR,
        LOGIC_BLOCK_XOR,
        LOGIC_BLOCK_NAND,
        LOGIC_BLOCK_NOR,
        LOGIC_BLOCK_RS_FLIP_FLOP,
        LOGIC_BLOCK_SR_FLIP_FLOP,

        FUNCTION_BLOCK_BYPASS,
        FUNCTION_BLOCK_DELAY,
        FUNCTION_BLOCK_ENABLING_DEVICE,
        FUNCTION_BLOCK_LATCH_RESET,
        FUNCTION_BLOCK_MUTING,
        FUNCTION_BLOCK_MUTING_THC,
        FUNCTION_BLOCK_PRESS_CONTROL,
        FUNCTION_BLOCK_MODE,
        FUNCTION_BLOCK_PRESS_CONTROL_INPUTS,
        FUNCTION_BLOCK_ONESHOT,

        SAFETY_OUTPUT_SOLID_STATE,
        SAFETY_OUTPUT_RELAY,

        MODULE,
        PROJECT,

        VIRTUAL_NON_SAFETY_INPUT_MANUAL_RESET,
        VIRTUAL_NON_SAFETY_INPUT_ON_OFF,
        VIRTUAL_NON_SAFETY_INPUT_MUTE_ENABLE,
        VIRTUAL_NON_SAFETY_INPUT_CANCEL_OFF_DELAY,

        /// <summary>
        /// Kinds the services name (live monitor, timing analyzer file, XML reader) that no
        /// descriptor here creates; appended so the values above keep their numbers.
        /// </summary>
        PrimarySafetyOutput,
        /// <summary>
        /// These eight status output kinds take 66 to 73, after PrimarySafetyOutput at 65. They
        /// exist alongside the upper-case STATUS_OUTPUT_ members numbered 22 to 38.
        /// </summary>
        StatusOutputHFOutputSourcing,
        StatusOutputHFOutputSinking,
        StatusOutputOutputSinking,
        StatusOutputOutputSourcing,
        StatusOutputRelayOutputNO,
        StatusOutputRelayOutputNC,
        StatusOutputScanPulse,
        InputFailSafe1StartupTest,
        /// <summary>
        /// Kinds the view models name (summary rows, editor rules, help and industrial-Ethernet tables) that no
        /// descriptor here creates; appended so the values above keep their numbers.
        /// </summary>
        None,
        ConfigurationInformation,
        ExternalTerminalBlock,
        Order,
        InputTrackingUnit,
        ResponseTime,
        InputNode,
        OutputNode,
        ConditionalOutput,
        Pulsing,
        Encoder,
        FailSafeVariables,
        ReliefValve,
        HMI,
        PrimaryFrequency,
        TestOutput,
        SSI,
        HOMING_CELL_BLOCK,
        BmsRotaryDipswitch,
        BmsDipswitch,
        BmsPushbutton,
        AnalogOutputAvgADCVal,
        VIRTUAL_SENSOR_PWM_ANALOG_INPUT,
        /// <summary>
        /// This is the last member, with value 97; further kinds belong after it so every value
        /// above keeps its number.
        /// </summary>
        _XC9120_DMY_ZV_LOAD_BLK
    }
}
