/*
 * Holds the fixed vocabulary used to read and write the XML configuration document. It has numeric
 * bounds for the master id, format id and document version, the element names, and a set of maps
 * that pair model enum values (and booleans) with the text written in the document. The static
 * constructor fills every map and the deprecated-property list once; the runtime runs it before
 * any static member of the class is first used, so callers see populated tables. The same text can
 * appear in several maps with different meanings, so the value a text yields depends on which map
 * the caller looks it up in.
 */
using System;
using System.Collections.Generic;
using CALVAVO.Device;
using CALVAVO.Networking;

namespace CALVAVO.Model.Services
{
    /// <summary>
    /// All members are static, so the class is used only through its type name. The protected
    /// constructor at the bottom means code outside the class and its subclasses cannot create an
    /// instance with new.
    /// </summary>
    public class XMLConfiguration
    {
        /// <summary>
        /// These are static readonly rather than const, so their values are read at run time
        /// instead of being copied into callers at compile time. Editing one takes effect in other
        /// assemblies without recompiling them. The current master id, 2, equals
        /// CONFIGURATION_MASTER_ID_MINIMUM, so it sits at the bottom of the 2 to 4 span set by the
        /// next two fields.
        /// </summary>
        public static readonly int CONFIGURATION_MASTER_ID = 2;
        /// <summary>
        /// Lower bound of the master id span. Together with CONFIGURATION_MASTER_ID_MAXIMUM it
        /// allows three values, 2, 3 and 4, if both ends count.
        /// </summary>
        public static readonly int CONFIGURATION_MASTER_ID_MINIMUM = 2;
        public static readonly int CONFIGURATION_MASTER_ID_MAXIMUM = 4;
        /// <summary>
        /// Format ids span 1 to 7, which is seven values if both ends count. This span is
        /// independent of the master id span above, which starts at 2.
        /// </summary>
        public static readonly int CONFIGURATION_FORMAT_ID_MINIMUM = 1;
        public static readonly int CONFIGURATION_FORMAT_ID_MAXIMUM = 7;
        /// <summary>
        /// Document versions span 2 to 17. Raising CONFIGURATION_DOCUMENT_VERSION_MAXIMUM widens
        /// the accepted span without changing any of the maps below, so new text added to a map is
        /// not tied to a version number here.
        /// </summary>
        public static readonly int CONFIGURATION_DOCUMENT_VERSION_MINIMUM = 2;
        public static readonly int CONFIGURATION_DOCUMENT_VERSION_MAXIMUM = 17;

        /// <summary>
        /// The constant's name and its text differ. Searching for either one alone will miss uses
        /// of the other, so look for both when renaming.
        /// </summary>
        public static readonly string ELEMENT_ID_BSCX = "BERN";
        /// <summary>
        /// The element-name constants below are plain strings. A change to any of them changes the
        /// exact element text used for that part of the document, and exact-match lookups are case
        /// sensitive for C# strings.
        /// </summary>
        public static readonly string ELEMENT_ID_PROJECT = "Project";
        public static readonly string ELEMENT_ID_ETHERNET = "Ethernet";
        public static readonly string ELEMENT_ID_CONTROLLER = "Controller";
        public static readonly string ELEMENT_ID_BIT_INDEXER = "BitIndexer";
        public static readonly string ELEMENT_ID_ADD_ON_MODULES = "AddOnModules";
        public static readonly string ELEMENT_ID_INPUTS = "Inputs";
        public static readonly string ELEMENT_ID_VIRTUAL_NON_SAFETY_INPUTS = "VirtualNonSafetyInputs";
        public static readonly string ELEMENT_ID_SAFETY_OUTPUTS = "SafetyOutputs";
        public static readonly string ELEMENT_ID_FUNCTION_BLOCKS = "FunctionBlocks";
        public static readonly string ELEMENT_ID_STATUS_OUTPUTS = "StatusOutputs";
        public static readonly string ELEMENT_ID_VIRTUAL_STATUS_OUTPUTS = "VirtualStatusOutputs";
        public static readonly string ELEMENT_ID_VIRTUAL_STATUS_OUTPUT_COLUMNS = "VirtualStatusOutputColumns";
        public static readonly string ELEMENT_ID_EXECUTION_GROUPS = "ExecutionGroups";
        /// <summary>
        /// "Group" and "Page" are singular child names. They sit beside their plural containers,
        /// ELEMENT_ID_EXECUTION_GROUPS and ELEMENT_ID_FUNCTIONAL_PAGES.
        /// </summary>
        public static readonly string ELEMENT_ID_GROUP = "Group";
        public static readonly string ELEMENT_ID_FUNCTIONAL_PAGES = "FunctionalPages";
        public static readonly string ELEMENT_ID_PAGE = "Page";
        /// <summary>
        /// The constant name is singular but the text is plural, "Diagnostics". Go by the text when
        /// matching the document.
        /// </summary>
        public static readonly string ELEMENT_ID_DIAGNOSTIC = "Diagnostics";
        /// <summary>
        /// "Property", "Entry", "Terminal" and "Node" are generic child element names. They are not
        /// tied to one container, unlike the ids above them.
        /// </summary>
        public static readonly string ELEMENT_ID_PROPERTY = "Property";
        public static readonly string ELEMENT_ID_ENTRY = "Entry";
        public static readonly string ELEMENT_ID_TERMINAL = "Terminal";
        public static readonly string ELEMENT_ID_NODE = "Node";
        public static readonly string ELEMENT_ID_ISD_SENSOR = "ISDSensor";
        public static readonly string ELEMENT_ID_ISD_INPUTS = "ISDInputs";
        public static readonly string ELEMENT_ID_EVENT = "Event";
        /// <summary>
        /// The constant name abbreviates the text. The element text itself is
        /// "SelectedNumberOfColors".
        /// </summary>
        public static readonly string ELEMENT_ID_NO_OF_COLORS = "SelectedNumberOfColors";

        /// <summary>
        /// Each map below is created empty by its field initializer and gets its pairs only in the
        /// static constructor. readonly fixes the reference, not the contents, so entries can still
        /// be added through these fields after start-up.
        /// </summary>
        public static readonly XMLNameValueMap<ModuleType> ModuleTypes = new XMLNameValueMap<ModuleType>();
        /// <summary>
        /// InputTypes, FunctionBlockTypes, StatusOutputTypes and SafetyOutputTypes all map
        /// ElementType values. Each covers a separate subset of ElementType, and some texts repeat
        /// across them. For example, "EnablingDevice" is SAFETY_INPUT_ENABLING_DEVICE in InputTypes
        /// but FUNCTION_BLOCK_ENABLING_DEVICE in FunctionBlockTypes.
        /// </summary>
        public static readonly XMLNameValueMap<ElementType> InputTypes = new XMLNameValueMap<ElementType>();
        public static readonly XMLNameValueMap<ElementType> FunctionBlockTypes = new XMLNameValueMap<ElementType>();
        public static readonly XMLNameValueMap<ElementType> StatusOutputTypes = new XMLNameValueMap<ElementType>();
        public static readonly XMLNameValueMap<ElementType> SafetyOutputTypes = new XMLNameValueMap<ElementType>();
        /// <summary>
        /// OutputNodeTypes and PropertyTypes share the PropertyType NODE_OUTPUT_* values but use
        /// different text. NODE_OUTPUT_PRIMARY is "Primary" here and "OutputNode:Primary" in
        /// PropertyTypes, so the map chosen decides which form is produced or accepted.
        /// </summary>
        public static readonly XMLNameValueMap<PropertyType> OutputNodeTypes = new XMLNameValueMap<PropertyType>();
        public static readonly XMLNameValueMap<CircuitType> CircuitTypes = new XMLNameValueMap<CircuitType>();
        public static readonly XMLNameValueMap<IsdNodeType> IsdNodeTypes = new XMLNameValueMap<IsdNodeType>();
        public static readonly XMLNameValueMap<PowerUpType> PowerUpTypes = new XMLNameValueMap<PowerUpType>();
        public static readonly XMLNameValueMap<SystemResetType> SystemResetTypes = new XMLNameValueMap<SystemResetType>();
        /// <summary>
        /// ResetTypes and SystemResetTypes use the same two texts, "Monitored" and "NonMonitored",
        /// for different enum types. The text alone does not say which enum is meant.
        /// </summary>
        public static readonly XMLNameValueMap<ResetType> ResetTypes = new XMLNameValueMap<ResetType>();
        public static readonly XMLNameValueMap<InputTrackingGroupType> InputTrackingGroupTypes = new XMLNameValueMap<InputTrackingGroupType>();
        public static readonly XMLNameValueMap<ManualResetType> ManualResetTypes = new XMLNameValueMap<ManualResetType>();
        public static readonly XMLNameValueMap<ManualResetOptionType> ManualResetOptionTypes = new XMLNameValueMap<ManualResetOptionType>();
        public static readonly XMLNameValueMap<MutingModeType> MutingModeTypes = new XMLNameValueMap<MutingModeType>();
        public static readonly XMLNameValueMap<BypassOverrideModeType> BypassOverrideModeTypes = new XMLNameValueMap<BypassOverrideModeType>();
        public static readonly XMLNameValueMap<InputStartupTestType> InputStartupTestTypes = new XMLNameValueMap<InputStartupTestType>();
        /// <summary>
        /// The field name SimulteneityTypes is spelled differently from its enum, SimultaneityType.
        /// Callers must use the field name exactly as it stands.
        /// </summary>
        public static readonly XMLNameValueMap<SimultaneityType> SimulteneityTypes = new XMLNameValueMap<SimultaneityType>();
        public static readonly XMLNameValueMap<OutputControlType> OutputControlTypes = new XMLNameValueMap<OutputControlType>();
        public static readonly XMLNameValueMap<DelayType> OutputDelayTypes = new XMLNameValueMap<DelayType>();
        public static readonly XMLNameValueMap<OffDelayCancelType> OffDelayCancelTypes = new XMLNameValueMap<OffDelayCancelType>();
        public static readonly XMLNameValueMap<OffDelayEndLogicType> OffDelayEndLogicTypes = new XMLNameValueMap<OffDelayEndLogicType>();
        /// <summary>
        /// CancelTypes uses the same enum as OffDelayCancelTypes but gets only two of its three
        /// values. CONTROL_INPUT_CANCELS has no entry here, so that value has no text in this map.
        /// </summary>
        public static readonly XMLNameValueMap<OffDelayCancelType> CancelTypes = new XMLNameValueMap<OffDelayCancelType>();
        public static readonly XMLNameValueMap<SignalConventionType> SignalConventionTypes = new XMLNameValueMap<SignalConventionType>();
        public static readonly XMLNameValueMap<FlashingRateType> FlashingRateTypes = new XMLNameValueMap<FlashingRateType>();
        public static readonly XMLNameValueMap<InputClassType> InputClassTypes = new XMLNameValueMap<InputClassType>();
        /// <summary>
        /// The texts "True" and "False" match what bool.ToString() returns. Lowercase "true" is a
        /// different string and has no entry in this map.
        /// </summary>
        public static readonly XMLNameValueMap<Boolean> BooleanTypes = new XMLNameValueMap<Boolean>();
        /// <summary>
        /// This is the largest map and covers property names of every kind: booleans, enumerations,
        /// settings, input and output nodes, selections, text and time limits. One PropertyType
        /// gets one text here, except where a value is added twice.
        /// </summary>
        public static readonly XMLNameValueMap<PropertyType> PropertyTypes = new XMLNameValueMap<PropertyType>();
        public static readonly XMLNameValueMap<NodeVisibility> NodeVisibilityTypes = new XMLNameValueMap<NodeVisibility>();
        public static readonly XMLNameValueMap<NodePolarity> NodePolarityTypes = new XMLNameValueMap<NodePolarity>();
        public static readonly XMLNameValueMap<NodeMutability> NodeMutabilityTypes = new XMLNameValueMap<NodeMutability>();
        public static readonly XMLNameValueMap<LinkOptionType> LinkOptionTypes = new XMLNameValueMap<LinkOptionType>();
        public static readonly XMLNameValueMap<NumericalFormat32Bit> NumericalFormat32BitTypes = new XMLNameValueMap<NumericalFormat32Bit>();
        public static readonly XMLNameValueMap<StringLengthType> StringLengthTypes = new XMLNameValueMap<StringLengthType>();
        public static readonly XMLNameValueMap<OneShotType> OneShotTypes = new XMLNameValueMap<OneShotType>();
        public static readonly XMLNameValueMap<OneShotCancelType> OneShotCancelTypes = new XMLNameValueMap<OneShotCancelType>();
        /// <summary>
        /// Holds property names that get no PropertyTypes entry. This is a list of strings, not a
        /// map, so it carries no enum value.
        /// </summary>
        public static readonly List<String> DeprecatedProperties = new List<string>();

        /// <summary>
        /// Runs once per application domain, before the first use of any static member. Each
        /// AddEntry call pairs an enum value (or bool) with its document text, and the order of
        /// calls within one map is the order in which pairs are added. How a repeated pair is
        /// treated is decided by XMLNameValueMap, so keep the repeats as they are unless that
        /// behaviour is checked.
        /// </summary>
        static XMLConfiguration()
        {
            // Module texts mix case: "SC26si" uses lowercase "si". Each text must match the
            // document exactly if lookups compare strings as written.
            ModuleTypes.AddEntry(ModuleType.SC26SI, "SC26si");
            ModuleTypes.AddEntry(ModuleType.SC26SI_D, "SC26si-d");
            ModuleTypes.AddEntry(ModuleType.SC26SI_E, "SC26si-e");
            ModuleTypes.AddEntry(ModuleType.SC26SI_DE, "SC26si-de");

            ModuleTypes.AddEntry(ModuleType.XS26SI, "XS26si");
            ModuleTypes.AddEntry(ModuleType.XS26SI_D, "XS26si-d");
            ModuleTypes.AddEntry(ModuleType.XS26SI_E, "XS26si-e");
            ModuleTypes.AddEntry(ModuleType.XS26SI_DE, "XS26si-de");
            // XS26SI_DEI breaks the pattern of its neighbours. Its text is "XS26si-isdd", not
            // "XS26si-dei".
            ModuleTypes.AddEntry(ModuleType.XS26SI_DEI, "XS26si-isdd");

            ModuleTypes.AddEntry(ModuleType.XS8NSI, "XS8nsi");
            // This text has a capital S, "XS8Si", unlike "XS8nsi" and "XS16si" around it. Keep the
            // casing as written when editing.
            ModuleTypes.AddEntry(ModuleType.XS8SI, "XS8Si");
            ModuleTypes.AddEntry(ModuleType.XS16SI, "XS16si");
            ModuleTypes.AddEntry(ModuleType.XS2SSO, "XS2sso");
            ModuleTypes.AddEntry(ModuleType.XS4SSO, "XS4sso");
            ModuleTypes.AddEntry(ModuleType.XS1RSO, "XS1rso");
            ModuleTypes.AddEntry(ModuleType.XS2RSO, "XS2rso");

            // EtherCAT is listed in ModuleTypes with the hardware modules, so it resolves through
            // the same map as them.
            ModuleTypes.AddEntry(ModuleType.ETHERCAT, "EtherCAT");

            // Safety inputs come first, then non-safety inputs, then virtual non-safety inputs.
            // All three groups share this one map.
            InputTypes.AddEntry(ElementType.SAFETY_INPUT_ADJUSTABLE_VALVE_MONITOR, "AdjustableValveMonitor");
            InputTypes.AddEntry(ElementType.SAFETY_INPUT_BYPASS_SWITCH, "BypassSwitch");
            InputTypes.AddEntry(ElementType.SAFETY_INPUT_EMERGENCY_STOP, "EmergencyStop");
            InputTypes.AddEntry(ElementType.SAFETY_INPUT_BUS_MONITOR, "BusMonitor");
            InputTypes.AddEntry(ElementType.SAFETY_INPUT_ISD_DEVICE, "ISDDevice");
            InputTypes.AddEntry(ElementType.SAFETY_INPUT_ENABLING_DEVICE, "EnablingDevice");
            InputTypes.AddEntry(ElementType.SAFETY_INPUT_EXTERNAL_DEVICE_MONITORING, "ExternalDeviceMonitoring");
            InputTypes.AddEntry(ElementType.SAFETY_INPUT_GATE_SWITCH, "GateSwitch");
            InputTypes.AddEntry(ElementType.SAFETY_INPUT_MUTING_SENSOR_PAIR, "MutingSensorPair");
            InputTypes.AddEntry(ElementType.SAFETY_INPUT_OPTICAL_SENSOR, "OpticalSensor");
            InputTypes.AddEntry(ElementType.SAFETY_INPUT_PROTECTIVE_STOP, "ProtectiveStop");
            InputTypes.AddEntry(ElementType.SAFETY_INPUT_ROPE_PULL, "RopePull");
            InputTypes.AddEntry(ElementType.SAFETY_INPUT_SAFETY_MAT, "SafetyMat");
            InputTypes.AddEntry(ElementType.SAFETY_INPUT_TWO_HAND_CONTROL, "TwoHandControl");
            InputTypes.AddEntry(ElementType.SAFETY_INPUT_PRESS_CONTROL_MUTE_SENSOR, "PressControlMuteSensor");
            InputTypes.AddEntry(ElementType.SAFETY_INPUT_PRESS_CONTROL_SQS, "PressControlSQS");
            InputTypes.AddEntry(ElementType.SAFETY_INPUT_FOOT_PEDAL, "FootPedal");
            InputTypes.AddEntry(ElementType.SAFETY_INPUT_CYCLE_INITIATION, "CycleInitiation");
            // "ManualReset" here is NON_SAFETY_INPUT_MANUAL_RESET. The same text in
            // FunctionBlockTypes is FUNCTION_BLOCK_LATCH_RESET, so the result depends on the map.
            InputTypes.AddEntry(ElementType.NON_SAFETY_INPUT_CANCEL_OFF_DELAY, "CancelOffDelay");
            InputTypes.AddEntry(ElementType.NON_SAFETY_INPUT_MANUAL_RESET, "ManualReset");
            InputTypes.AddEntry(ElementType.NON_SAFETY_INPUT_MUTE_ENABLE, "MuteEnable");
            InputTypes.AddEntry(ElementType.NON_SAFETY_INPUT_ON_OFF, "OnOff");
            // Virtual inputs are told apart from their physical counterparts only by the "Virtual"
            // prefix. For example, "OnOff" is NON_SAFETY_INPUT_ON_OFF, while "VirtualOnOff" is
            // VIRTUAL_NON_SAFETY_INPUT_ON_OFF.
            InputTypes.AddEntry(ElementType.VIRTUAL_NON_SAFETY_INPUT_CANCEL_OFF_DELAY, "VirtualCancelOffDelay");
            InputTypes.AddEntry(ElementType.VIRTUAL_NON_SAFETY_INPUT_MANUAL_RESET, "VirtualManualReset");
            InputTypes.AddEntry(ElementType.VIRTUAL_NON_SAFETY_INPUT_MUTE_ENABLE, "VirtualMuteEnable");
            InputTypes.AddEntry(ElementType.VIRTUAL_NON_SAFETY_INPUT_ON_OFF, "VirtualOnOff");


            // Logic gates and flip-flops come first, then the larger function blocks. Both kinds
            // share the ElementType enum and this one map.
            FunctionBlockTypes.AddEntry(ElementType.LOGIC_BLOCK_NOT, "Not");
            FunctionBlockTypes.AddEntry(ElementType.LOGIC_BLOCK_AND, "And");
            FunctionBlockTypes.AddEntry(ElementType.LOGIC_BLOCK_NAND, "Nand");
            FunctionBlockTypes.AddEntry(ElementType.LOGIC_BLOCK_NOR, "Nor");
            FunctionBlockTypes.AddEntry(ElementType.LOGIC_BLOCK_OR, "Or");
            FunctionBlockTypes.AddEntry(ElementType.LOGIC_BLOCK_RS_FLIP_FLOP, "RSFlipFlop");
            FunctionBlockTypes.AddEntry(ElementType.LOGIC_BLOCK_SR_FLIP_FLOP, "SRFlipFlop");
            FunctionBlockTypes.AddEntry(ElementType.LOGIC_BLOCK_XOR, "Xor");
            // "Bypass" is FUNCTION_BLOCK_BYPASS here, STATUS_OUTPUT_BYPASS in StatusOutputTypes,
            // and BypassOverrideModeType.BYPASS in BypassOverrideModeTypes.
            FunctionBlockTypes.AddEntry(ElementType.FUNCTION_BLOCK_BYPASS, "Bypass");
            FunctionBlockTypes.AddEntry(ElementType.FUNCTION_BLOCK_DELAY, "Delay");
            // The document text "OneShot" maps to ElementType.FUNCTION_BLOCK_ONESHOT. The same pair is
            // added again further down this table.
            FunctionBlockTypes.AddEntry(ElementType.FUNCTION_BLOCK_ONESHOT, "OneShot");
            // This text also appears in InputTypes with a different ElementType.
            FunctionBlockTypes.AddEntry(ElementType.FUNCTION_BLOCK_ENABLING_DEVICE, "EnablingDevice");
            FunctionBlockTypes.AddEntry(ElementType.FUNCTION_BLOCK_LATCH_RESET, "LatchReset");
            FunctionBlockTypes.AddEntry(ElementType.FUNCTION_BLOCK_MUTING, "Muting");
            FunctionBlockTypes.AddEntry(ElementType.FUNCTION_BLOCK_MUTING_THC, "MutingTHC");
            FunctionBlockTypes.AddEntry(ElementType.FUNCTION_BLOCK_PRESS_CONTROL, "PressControl");
            // FUNCTION_BLOCK_MODE is written as "PressControlMode". The enum name alone does not
            // show the press-control prefix, so search by the text when tracing it.
            FunctionBlockTypes.AddEntry(ElementType.FUNCTION_BLOCK_MODE, "PressControlMode");
            FunctionBlockTypes.AddEntry(ElementType.FUNCTION_BLOCK_PRESS_CONTROL_INPUTS, "PressControlInputs");
            FunctionBlockTypes.AddEntry(ElementType.FUNCTION_BLOCK_ONESHOT, "OneShot");
            // FUNCTION_BLOCK_LATCH_RESET now has two texts: "LatchReset", added earlier, and
            // "ManualReset". Both texts are paired with the same block type in this map.
            FunctionBlockTypes.AddEntry(ElementType.FUNCTION_BLOCK_LATCH_RESET, "ManualReset");

            // Only two safety output kinds are mapped, relay and solid state. Output terminals are
            // named in CircuitTypes, not here.
            SafetyOutputTypes.AddEntry(ElementType.SAFETY_OUTPUT_RELAY, "Relay");
            SafetyOutputTypes.AddEntry(ElementType.SAFETY_OUTPUT_SOLID_STATE, "SolidState");

            StatusOutputTypes.AddEntry(ElementType.STATUS_OUTPUT_BYPASS, "Bypass");
            StatusOutputTypes.AddEntry(ElementType.STATUS_OUTPUT_OUTPUT_DELAY_IN_PROGRESS, "OutputDelayInProgress");
            // The enum is STATUS_OUTPUT_MUTE, but its text is "MuteLamp".
            StatusOutputTypes.AddEntry(ElementType.STATUS_OUTPUT_MUTE, "MuteLamp");
            StatusOutputTypes.AddEntry(ElementType.STATUS_OUTPUT_SYSTEM_LOCKOUT, "SystemLockout");
            StatusOutputTypes.AddEntry(ElementType.STATUS_OUTPUT_TRACK_INPUT, "TrackInput");
            StatusOutputTypes.AddEntry(ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT, "TrackInputFault");
            StatusOutputTypes.AddEntry(ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT_ALL, "TrackInputFaultAll");
            // Group texts here, such as "TrackInputGroup1", also appear in ManualResetOptionTypes
            // for a different enum. InputTrackingGroupTypes writes the same groups as
            // "InputGroup1" to "InputGroup3".
            StatusOutputTypes.AddEntry(ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP1, "TrackInputGroup1");
            StatusOutputTypes.AddEntry(ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP2, "TrackInputGroup2");
            StatusOutputTypes.AddEntry(ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP3, "TrackInputGroup3");
            StatusOutputTypes.AddEntry(ElementType.STATUS_OUTPUT_TRACK_OUTPUT, "TrackOutput");
            StatusOutputTypes.AddEntry(ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT, "TrackOutputFault");
            StatusOutputTypes.AddEntry(ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT_ALL, "TrackOutputFaultAll");
            StatusOutputTypes.AddEntry(ElementType.STATUS_OUTPUT_TRACK_OUTPUT_LOGICAL_STATE, "TrackOutputLogicalState");
            StatusOutputTypes.AddEntry(ElementType.STATUS_OUTPUT_WAITING_FOR_MANUAL_RESET, "WaitingForManualReset");
            StatusOutputTypes.AddEntry(ElementType.STATUS_OUTPUT_TRACK_FUNCTION_BLOCK, "TrackFunctionBlock");
            StatusOutputTypes.AddEntry(ElementType.STATUS_OUTPUT_TRACK_PRESS_FUNCTION_BLOCK, "TrackPressFunctionBlock");

            // Short output-node texts with no prefix. Compare the "OutputNode:"-prefixed forms of
            // the same PropertyType values further down in PropertyTypes.
            OutputNodeTypes.AddEntry(PropertyType.NODE_OUTPUT_PRIMARY, "Primary");
            OutputNodeTypes.AddEntry(PropertyType.NODE_OUTPUT_SECONDARY, "Secondary");
            OutputNodeTypes.AddEntry(PropertyType.NODE_OUTPUT_HIGH,"High");
            OutputNodeTypes.AddEntry(PropertyType.NODE_OUTPUT_LOW, "Low");
            OutputNodeTypes.AddEntry(PropertyType.NODE_OUTPUT_UP, "Up");
            OutputNodeTypes.AddEntry(PropertyType.NODE_OUTPUT_DOWN, "Down");

            // Circuit texts are spelled "Complimentary" to match the enum names. Any edit must
            // keep the text and the document in step, not the usual spelling.
            CircuitTypes.AddEntry(CircuitType.COMPLIMENTARY_2_TERMINAL, "Complimentary2Terminal");
            CircuitTypes.AddEntry(CircuitType.COMPLIMENTARY_3_TERMINAL, "Complimentary3Terminal");
            CircuitTypes.AddEntry(CircuitType.COMPLIMENTARY_PNP_SWITCH, "ComplimentaryPNPSwitch");
            CircuitTypes.AddEntry(CircuitType.DUAL_CHANNEL_2_TERMINAL, "DualChannel2Terminal");
            CircuitTypes.AddEntry(CircuitType.DUAL_CHANNEL_2_TERMINAL_CATEGORY_4, "DualChannel2TerminalCategory4");
            CircuitTypes.AddEntry(CircuitType.DUAL_CHANNEL_3_TERMINAL, "DualChannel3Terminal");
            CircuitTypes.AddEntry(CircuitType.DUAL_CHANNEL_3_TERMINAL_CATEGORY_4, "DualChannel3TerminalCategory4");
            CircuitTypes.AddEntry(CircuitType.DUAL_CHANNEL_4_TERMINAL, "DualChannel4Terminal");
            CircuitTypes.AddEntry(CircuitType.DUAL_CHANNEL_PNP_SWITCH, "DualChannelPNPSwitch");
            CircuitTypes.AddEntry(CircuitType.DUAL_COMPLIMENTARY_4_TERMINAL, "DualComplimentary4Terminal");
            CircuitTypes.AddEntry(CircuitType.DUAL_COMPLIMENTARY_5_TERMINAL, "DualComplimentary5Terminal");
            CircuitTypes.AddEntry(CircuitType.DUAL_COMPLIMENTARY_PNP_SWITCH, "DualComplimentaryPNPSwitch");
            // Relay output circuits use short codes, "RO1" and "RO2", and the SC10 forms add an
            // "_SC10" suffix.
            CircuitTypes.AddEntry(CircuitType.RELAY_OUTPUT_1, "RO1");
            CircuitTypes.AddEntry(CircuitType.RELAY_OUTPUT_2, "RO2");
            CircuitTypes.AddEntry(CircuitType.RELAY_OUTPUT_1_SC10, "RO1_SC10");
            CircuitTypes.AddEntry(CircuitType.RELAY_OUTPUT_2_SC10, "RO2_SC10");
            CircuitTypes.AddEntry(CircuitType.SAFETY_MAT_4_TERMINAL, "SafetyMat4Terminal");
            CircuitTypes.AddEntry(CircuitType.ANALOG_2_TERMINAL, "Analog2Terminal");
            CircuitTypes.AddEntry(CircuitType.ISD_2_TERMINAL, "Isd2Terminal");
            CircuitTypes.AddEntry(CircuitType.SINGLE_CHANNEL_1_TERMINAL, "SingleChannel1Terminal");
            CircuitTypes.AddEntry(CircuitType.SINGLE_CHANNEL_2_TERMINAL, "SingleChannel2Terminal");
            CircuitTypes.AddEntry(CircuitType.SINGLE_CHANNEL_PNP_SWITCH, "SingleChannelPNPSwitch");
            // Solid-state output circuits follow the pattern SSO, then an output number from 1 to
            // 4, then A, B or AB. For example, SOLID_STATE_OUTPUT_3AB is "SSO3AB".
            CircuitTypes.AddEntry(CircuitType.SOLID_STATE_OUTPUT_1A, "SSO1A");
            CircuitTypes.AddEntry(CircuitType.SOLID_STATE_OUTPUT_1AB, "SSO1AB");
            CircuitTypes.AddEntry(CircuitType.SOLID_STATE_OUTPUT_1B, "SSO1B");
            CircuitTypes.AddEntry(CircuitType.SOLID_STATE_OUTPUT_2A, "SSO2A");
            CircuitTypes.AddEntry(CircuitType.SOLID_STATE_OUTPUT_2AB, "SSO2AB");
            CircuitTypes.AddEntry(CircuitType.SOLID_STATE_OUTPUT_2B, "SSO2B");
            CircuitTypes.AddEntry(CircuitType.SOLID_STATE_OUTPUT_3A, "SSO3A");
            CircuitTypes.AddEntry(CircuitType.SOLID_STATE_OUTPUT_3AB, "SSO3AB");
            CircuitTypes.AddEntry(CircuitType.SOLID_STATE_OUTPUT_3B, "SSO3B");
            CircuitTypes.AddEntry(CircuitType.SOLID_STATE_OUTPUT_4A, "SSO4A");
            CircuitTypes.AddEntry(CircuitType.SOLID_STATE_OUTPUT_4AB, "SSO4AB");
            CircuitTypes.AddEntry(CircuitType.SOLID_STATE_OUTPUT_4B, "SSO4B");
            CircuitTypes.AddEntry(CircuitType.STATUS_OUTPUT, "StatusOutput");
            CircuitTypes.AddEntry(CircuitType.PRESS_STATUS_THREE_TERMINAL, "PressStatusThreeTerminal");
            CircuitTypes.AddEntry(CircuitType.PRESS_STATUS_TWO_TERMINAL, "PressStatusTwoTerminal");

            // Unlike the other maps, these texts are upper snake case and equal the enum member
            // names.
            IsdNodeTypes.AddEntry(IsdNodeType.CONNECTION_BOX, "CONNECTION_BOX");
            IsdNodeTypes.AddEntry(IsdNodeType.DOOR_SWITCH, "DOOR_SWITCH");
            IsdNodeTypes.AddEntry(IsdNodeType.E_STOP, "E_STOP");

            // "Automatic" and "Manual" also appear in ManualResetTypes for a different enum.
            PowerUpTypes.AddEntry(PowerUpType.POWER_UP_AUTOMATIC, "Automatic");
            PowerUpTypes.AddEntry(PowerUpType.POWER_UP_MANUAL, "Manual");
            PowerUpTypes.AddEntry(PowerUpType.POWER_UP_NORMAL, "Normal");

            SystemResetTypes.AddEntry(SystemResetType.SYSTEM_RESET_MONITORED, "Monitored");
            SystemResetTypes.AddEntry(SystemResetType.SYSTEM_RESET_NON_MONITORED, "NonMonitored");

            ResetTypes.AddEntry(ResetType.RESET_MONITORED, "Monitored");
            ResetTypes.AddEntry(ResetType.RESET_NON_MONITORED, "NonMonitored");

            InputTrackingGroupTypes.AddEntry(InputTrackingGroupType.INPUT_GROUP_1, "InputGroup1");
            InputTrackingGroupTypes.AddEntry(InputTrackingGroupType.INPUT_GROUP_2, "InputGroup2");
            InputTrackingGroupTypes.AddEntry(InputTrackingGroupType.INPUT_GROUP_3, "InputGroup3");

            // These two texts are shared with PowerUpTypes. Which enum they yield depends on the
            // map used.
            ManualResetTypes.AddEntry(ManualResetType.MANUAL, "Manual");
            ManualResetTypes.AddEntry(ManualResetType.AUTOMATIC, "Automatic");

            // Only ManualResetOptionTypes uses "ManualPowerUp" and "System". The three track-group
            // texts repeat those in StatusOutputTypes.
            ManualResetOptionTypes.AddEntry(ManualResetOptionType.MANUAL_POWER_UP, "ManualPowerUp");
            ManualResetOptionTypes.AddEntry(ManualResetOptionType.SYSTEM, "System");
            ManualResetOptionTypes.AddEntry(ManualResetOptionType.TRACK_INPUT_GROUP_1, "TrackInputGroup1");
            ManualResetOptionTypes.AddEntry(ManualResetOptionType.TRACK_INPUT_GROUP_2, "TrackInputGroup2");
            ManualResetOptionTypes.AddEntry(ManualResetOptionType.TRACK_INPUT_GROUP_3, "TrackInputGroup3");

            // The enum member order differs from the text order only in naming. Each muting mode
            // has a single text.
            MutingModeTypes.AddEntry(MutingModeType.EXIT, "Exit");
            MutingModeTypes.AddEntry(MutingModeType.ONE_PAIR, "OnePair");
            MutingModeTypes.AddEntry(MutingModeType.TWO_PAIR, "TwoPair");
            MutingModeTypes.AddEntry(MutingModeType.TWO_PAIR_DIRECTIONAL, "TwoPairDirectional");
            MutingModeTypes.AddEntry(MutingModeType.ONE_PAIR_ROBOTICS, "OnePairRobotics");

            // "Normal" is also a text in PowerUpTypes, FlashingRateTypes, NodePolarityTypes and
            // NodeMutabilityTypes, each time for a different enum.
            OneShotTypes.AddEntry(OneShotType.NORMAL, "Normal");
            OneShotTypes.AddEntry(OneShotType.HEARTBEAT, "Heartbeat");

            // "None" here is BypassOverrideModeType.NONE. The same text maps to DelayType.NONE in
            // OutputDelayTypes and to FlashingRateType.NONE in FlashingRateTypes.
            BypassOverrideModeTypes.AddEntry(BypassOverrideModeType.NONE, "None");
            BypassOverrideModeTypes.AddEntry(BypassOverrideModeType.BYPASS, "Bypass");
            BypassOverrideModeTypes.AddEntry(BypassOverrideModeType.MUTE_DEPENDENT_OVERRIDE, "MuteDependentOverride");

            // The startup test has two states, "Off" and "On", and each state has its own text.
            InputStartupTestTypes.AddEntry(InputStartupTestType.STARTUP_TEST_OFF, "Off");
            InputStartupTestTypes.AddEntry(InputStartupTestType.STARTUP_TEST_ON, "On");

            // SimultaneityType has two values, each with one text.
            SimulteneityTypes.AddEntry(SimultaneityType.CONCURRENT, "Concurrent");
            SimulteneityTypes.AddEntry(SimultaneityType.SIMULTANEOUS, "Simultaneous");

            OutputControlTypes.AddEntry(OutputControlType.PRIMARY, "Primary");
            OutputControlTypes.AddEntry(OutputControlType.SECONDARY, "Secondary");

            // DelayType has three values. "None" means no delay, and the other two name the
            // direction.
            OutputDelayTypes.AddEntry(DelayType.NONE, "None");
            OutputDelayTypes.AddEntry(DelayType.OFF_DELAY, "OffDelay");
            OutputDelayTypes.AddEntry(DelayType.ON_DELAY, "OnDelay");

            // OffDelayCancelTypes holds all three cancel options. CancelTypes below repeats two of
            // them with the same text.
            OffDelayCancelTypes.AddEntry(OffDelayCancelType.DO_NOT_CANCEL, "DoNotCancel");
            OffDelayCancelTypes.AddEntry(OffDelayCancelType.CONTROL_INPUT_CANCELS, "ControlInputCancels");
            OffDelayCancelTypes.AddEntry(OffDelayCancelType.CANCEL_DELAY_NODE_CANCELS, "CancelDelayNodeCancels");
            // OneShotCancelTypes is filled right after OffDelayCancelTypes because the two share
            // the DO_NOT_CANCEL text, "DoNotCancel".
            OneShotCancelTypes.AddEntry(OneShotCancelType.DO_NOT_CANCEL, "DoNotCancel");
            // OneShotCancelType.CANCEL_DELAY_NODE_CANCELS is written as "CancelOneShotCancels",
            // not "CancelDelayNodeCancels" as in the off-delay maps. The same member name
            // therefore gives different text per map.
            OneShotCancelTypes.AddEntry(OneShotCancelType.CANCEL_DELAY_NODE_CANCELS, "CancelOneShotCancels");

            // The texts are shorter than the enum names: KEEP_OUTPUT_ON is "KeepOn" and
            // TURN_OUTPUT_OFF is "TurnOff".
            OffDelayEndLogicTypes.AddEntry(OffDelayEndLogicType.KEEP_OUTPUT_ON, "KeepOn");
            OffDelayEndLogicTypes.AddEntry(OffDelayEndLogicType.TURN_OUTPUT_OFF, "TurnOff");

            // This repeats two OffDelayCancelTypes pairs word for word, leaving out
            // CONTROL_INPUT_CANCELS.
            CancelTypes.AddEntry(OffDelayCancelType.DO_NOT_CANCEL, "DoNotCancel");
            CancelTypes.AddEntry(OffDelayCancelType.CANCEL_DELAY_NODE_CANCELS, "CancelDelayNodeCancels");

            // These texts start with a digit, "0VDC" and "24VDC", while the enum names start with
            // "VDC_".
            SignalConventionTypes.AddEntry(SignalConventionType.VDC_0, "0VDC");
            SignalConventionTypes.AddEntry(SignalConventionType.VDC_24, "24VDC");

            FlashingRateTypes.AddEntry(FlashingRateType.NONE, "None");
            FlashingRateTypes.AddEntry(FlashingRateType.NORMAL, "Normal");
            FlashingRateTypes.AddEntry(FlashingRateType.FAST, "Fast");

            InputClassTypes.AddEntry(InputClassType.REGULAR, "Regular");
            InputClassTypes.AddEntry(InputClassType.RESET, "Reset");

            // Only the exact texts "True" and "False" are paired with the two bool values.
            BooleanTypes.AddEntry(true, "True");
            BooleanTypes.AddEntry(false, "False");

            // NodeVisibility uses mixed-case member names. Each text equals its member name.
            NodeVisibilityTypes.AddEntry(NodeVisibility.Visible, "Visible");
            NodeVisibilityTypes.AddEntry(NodeVisibility.Collapsed, "Collapsed");

            // NodePolarity.None is paired with empty text, so an absent or blank polarity and None
            // share one form.
            NodePolarityTypes.AddEntry(NodePolarity.None, "");
            NodePolarityTypes.AddEntry(NodePolarity.Normal, "Normal");
            NodePolarityTypes.AddEntry(NodePolarity.Inverted, "Inverted");

            // NodeMutability follows the same pattern as NodePolarity: None is paired with empty
            // text, and Normal is paired with "Normal".
            NodeMutabilityTypes.AddEntry(NodeMutability.None, "");
            NodeMutabilityTypes.AddEntry(NodeMutability.Normal, "Normal");
            NodeMutabilityTypes.AddEntry(NodeMutability.Muted, "Muted");

            // In these texts the speed is written with "MBPS" after the number, for example
            // "FullDuplex100MBPS".
            LinkOptionTypes.AddEntry(LinkOptionType.AUTO_NEGOTIATE, "AutoNegotiate");
            LinkOptionTypes.AddEntry(LinkOptionType.FULL_DUPLEX_10_MBPS, "FullDuplex10MBPS");
            LinkOptionTypes.AddEntry(LinkOptionType.FULL_DUPLEX_100_MBPS, "FullDuplex100MBPS");
            LinkOptionTypes.AddEntry(LinkOptionType.HALF_DUPLEX_10_MBPS, "HalfDuplex10MBPS");
            LinkOptionTypes.AddEntry(LinkOptionType.HALF_DUPLEX_100_MBPS, "HalfDuplex100MBPS");

            // The texts give the word order for 32-bit values: least significant word first, or
            // most significant word first.
            NumericalFormat32BitTypes.AddEntry(NumericalFormat32Bit.SEND_LSW_THEN_MSW, "SendLSWThenMSW");
            NumericalFormat32BitTypes.AddEntry(NumericalFormat32Bit.SEND_MSW_THEN_LSW, "SendMSWThenLSW");

            // The texts name the width of the length field, 16-bit or 32-bit.
            StringLengthTypes.AddEntry(StringLengthType.LENGTH_16_BIT, "Length16Bit");
            StringLengthTypes.AddEntry(StringLengthType.LENGTH_32_BIT, "Length32Bit");

            // The general properties come first. CreationDate here is separate from ProjectDate
            // further down.
            PropertyTypes.AddEntry(PropertyType.ACTUATION_CODE, "ActuationCode");
            PropertyTypes.AddEntry(PropertyType.CIRCUIT, "Circuit");
            PropertyTypes.AddEntry(PropertyType.CREATION_DATE, "CreationDate");
            PropertyTypes.AddEntry(PropertyType.SAFETY_OUTPUT_DELAY, "SafetyOutputDelay");
            PropertyTypes.AddEntry(PropertyType.VOLTAGE_RANGE, "VoltageRange");
            PropertyTypes.AddEntry(PropertyType.BOOLEAN_ENABLE_STARTUP_TEST, "EnableStartupTest");

            // Boolean property names. The enum member names carry a BOOLEAN_ prefix that the texts
            // drop.
            PropertyTypes.AddEntry(PropertyType.BOOLEAN_HAS_DISPLAY, "HasDisplay");
            PropertyTypes.AddEntry(PropertyType.BOOLEAN_HAS_ETHERNET, "HasEthernet");
            PropertyTypes.AddEntry(PropertyType.BOOLEAN_IS_EXPANDABLE, "IsExpandable");
            PropertyTypes.AddEntry(PropertyType.BOOLEAN_HAS_ISD, "HasIsd");
            // BOOLEAN_HAS_ANALOG_INPUT is written as "SupportAnalogInput", not "HasAnalogInput".
            PropertyTypes.AddEntry(PropertyType.BOOLEAN_HAS_ANALOG_INPUT, "SupportAnalogInput");
            PropertyTypes.AddEntry(PropertyType.BOOLEAN_INPUT_ACTIVE_LOCKOUT, "InputActiveLockout");
            PropertyTypes.AddEntry(PropertyType.BOOLEAN_MONITORED_RESET, "MonitoredReset");
            PropertyTypes.AddEntry(PropertyType.BOOLEAN_MUTE_ON_POWER_UP, "MuteOnPowerUp");
            PropertyTypes.AddEntry(PropertyType.BOOLEAN_ETHERCAT_ENABLED, "EthercatEnabled");
            PropertyTypes.AddEntry(PropertyType.BOOLEAN_PROFINET_ENABLED, "ProfinetEnabled");
            PropertyTypes.AddEntry(PropertyType.BOOLEAN_IS24VOLTAGEMODEL, "Is24VoltageModel");
            PropertyTypes.AddEntry(PropertyType.BOOLEAN_DISABLETESTPULSE, "DisableTestPulse");
            PropertyTypes.AddEntry(PropertyType.BOOLEAN_MANUAL_UPSTROKE_SETTING, "ManualUpstrokeSetting");
            PropertyTypes.AddEntry(PropertyType.BOOLEAN_HAS_CLOSED_LOOP_OUTPUT_CONTROL, "HasClosedLoopOutputControl");
            PropertyTypes.AddEntry(PropertyType.BOOLEAN_IS_SINGLE_SIGNAL_INITIATION, "IsSingleSignalInitiation");
            PropertyTypes.AddEntry(PropertyType.BOOLEAN_IS_PRESS_DUAL_PRESSURE, "IsPressDualPressure");

            // Enumeration property names. Their values are read through the matching enum maps
            // above, such as MutingModeTypes for "MutingMode".
            PropertyTypes.AddEntry(PropertyType.ENUMERATION_BYPASS_OVERRIDE_MODE, "BypassOverrideMode");
            PropertyTypes.AddEntry(PropertyType.ENUMERATION_MUTING_MODE, "MutingMode");
            PropertyTypes.AddEntry(PropertyType.ENUMERATION_OUTPUT_CONTROL, "OutputControl");
            PropertyTypes.AddEntry(PropertyType.ENUMERATION_POWER_UP_MODE, "PowerUpMode");
            PropertyTypes.AddEntry(PropertyType.ENUMERATION_ONESHOT_MODE, "OneShotMode");
            PropertyTypes.AddEntry(PropertyType.ENUMERATION_SIGNAL_CONVENTION, "SignalConvention");
            PropertyTypes.AddEntry(PropertyType.ENUMERATION_FLASHING_RATE, "FlashingRate");
            // ENUMERATION_INPUT_CLASS is written as "LogicType". Its values come from
            // InputClassTypes, "Regular" and "Reset".
            PropertyTypes.AddEntry(PropertyType.ENUMERATION_INPUT_CLASS, "LogicType");
            // The text "Simulteneity" is kept with this spelling. Changing it changes which
            // property name pairs with ENUMERATION_SIMULTANEITY.
            PropertyTypes.AddEntry(PropertyType.ENUMERATION_SIMULTANEITY, "Simulteneity");

            // Network settings properties. Their contents are not mapped by any table in this
            // class.
            PropertyTypes.AddEntry(PropertyType.ETHERNET_SETTINGS, "EthernetSettings");
            PropertyTypes.AddEntry(PropertyType.MODBUS_SETTINGS, "ModbusSettings");
            PropertyTypes.AddEntry(PropertyType.EIP_PCCC_SETTINGS, "EIPPCCCSettings");
            PropertyTypes.AddEntry(PropertyType.NETWORK_TIMEOUT, "NetworkTimeout");

            // The empty property name maps to PropertyType.NODE_EMPTY, so an empty name in the document
            // resolves to NODE_EMPTY rather than being unknown.
            PropertyTypes.AddEntry(PropertyType.NODE_EMPTY, "");

            // Input node names all carry the "InputNode:" prefix, which separates them from output
            // nodes and plain properties with similar names. For example, "InputNode:Reset"
            // differs from ResetTypes texts.
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_PRIMARY, "InputNode:Primary");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_AVM, "InputNode:AVM");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_BYPASS, "InputNode:Bypass");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_CANCEL_DELAY, "InputNode:CancelDelay");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_EDM, "InputNode:EDM");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_ENABLING_DEVICE, "InputNode:EnablingDevice");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_ESRP, "InputNode:ESRP");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_FAULT_RESET, "InputNode:FaultReset");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_JOG, "InputNode:Jog");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_LATCH_RESET, "InputNode:LatchReset");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_MUTE_ENABLE, "InputNode:MuteEnable");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_MUTE_PAIR_1, "InputNode:MutePair1");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_MUTE_PAIR_2, "InputNode:MutePair2");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_RESET, "InputNode:Reset");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_RESET_ENABLE, "InputNode:ResetEnable");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_SET, "InputNode:Set");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_THC, "InputNode:THC");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_PRESS_CONTROL_TOS, "InputNode:PressControlTOS");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_PRESS_CONTROL_BOS, "InputNode:PressControlBOS");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_PRESS_CONTROL_MODE, "InputNode:PressControlMode");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_MODE_RUN, "InputNode:ModeRun");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_MODE_INCH_UP, "InputNode:ModeInchUp");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_MODE_INCH_DOWN, "InputNode:ModeInchDown");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_PRESS_CONTROL_INPUTS, "InputNode:PressControlInputs");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_PRESS_CONTROL_PIP, "InputNode:PressControlPIP");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_PRESS_CONTROL_SQS, "InputNode:PressControlSQS");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_PRESS_CONTROL_MUTSAFETY, "InputNode:PressControlMutSafety");
            // The text shortens FootPedal to "FootPd", so "InputNode:PressControlFootPd" is the
            // form to match.
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_PRESS_CONTROL_FOOTPEDAL, "InputNode:PressControlFootPd");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_PRESS_CONTROL_PRESSURE, "InputNode:PressControlPressure");
            PropertyTypes.AddEntry(PropertyType.NODE_INPUT_PRESS_CONTROL_MUTE_SENSOR, "InputNode:PressControlMuteSensor");

            // These are the same PropertyType values as in OutputNodeTypes, but with the
            // "OutputNode:" prefix. For example, NODE_OUTPUT_DOWN is "Down" there and
            // "OutputNode:Down" here.
            PropertyTypes.AddEntry(PropertyType.NODE_OUTPUT_PRIMARY, "OutputNode:Primary");
            PropertyTypes.AddEntry(PropertyType.NODE_OUTPUT_SECONDARY, "OutputNode:Secondary");
            PropertyTypes.AddEntry(PropertyType.NODE_OUTPUT_HIGH, "OutputNode:High");
            PropertyTypes.AddEntry(PropertyType.NODE_OUTPUT_LOW, "OutputNode:Low");
            PropertyTypes.AddEntry(PropertyType.NODE_OUTPUT_UP, "OutputNode:Up");
            PropertyTypes.AddEntry(PropertyType.NODE_OUTPUT_DOWN, "OutputNode:Down");

            // LOCATION_MASTER and LOCATION_REFERENCES are written as "MasterLocation" and
            // "ReferenceLocations", with the words in reverse order from the enum names.
            PropertyTypes.AddEntry(PropertyType.LOCATION_MASTER, "MasterLocation");
            PropertyTypes.AddEntry(PropertyType.LOCATION_REFERENCES, "ReferenceLocations");

            PropertyTypes.AddEntry(PropertyType.PROJECT_DATE, "ProjectDate");

            // Selection properties. Most texts end in "Selection", but SELECTION_RESET_OPTIONS is
            // "ResetOptions", and the EtherCAT and PROFINET ones end in "Location".
            PropertyTypes.AddEntry(PropertyType.SELECTION_LINK_TO_SAFETY_OUTPUT, "LinkToSafetyOutputSelection");
            PropertyTypes.AddEntry(PropertyType.SELECTION_MANUAL_RESET_INPUT, "ManualResetSelection");
            PropertyTypes.AddEntry(PropertyType.SELECTION_MODULE, "ModuleSelection");
            PropertyTypes.AddEntry(PropertyType.SELECTION_RESET_OPTIONS, "ResetOptions");
            PropertyTypes.AddEntry(PropertyType.SELECTION_SAFETY_OUTPUT, "SafetyOutputSelection");
            PropertyTypes.AddEntry(PropertyType.SELECTION_INPUT, "InputSelection");
            PropertyTypes.AddEntry(PropertyType.SELECTION_MUTING_BLOCK, "MutingBlockSelection");
            PropertyTypes.AddEntry(PropertyType.SELECTION_BYPASS_BLOCK, "BypassBlockSelection");

            // The virtual selection texts use the words "Number" and "BitIndex" in place of
            // "Selection".
            PropertyTypes.AddEntry(PropertyType.SELECTION_VIRTUAL_STATUS_OUTPUT_NUMBER, "VirtualStatusOutputNumber");
            PropertyTypes.AddEntry(PropertyType.SELECTION_VIRTUAL_INPUT_BITINDEX, "VirtualInputBitIndex");
            PropertyTypes.AddEntry(PropertyType.SELECTION_VIRTUAL_RESET_BITINDEX, "VirtualResetBitIndex");

            PropertyTypes.AddEntry(PropertyType.SELECTION_FUNCTION_BLOCK, "FunctionBlockSelection");
            PropertyTypes.AddEntry(PropertyType.SELECTION_ETHERCAT_LOCATION, "EthercatLocation");
            PropertyTypes.AddEntry(PropertyType.SELECTION_PROFINET_LOCATION, "ProfinetLocation");
            PropertyTypes.AddEntry(PropertyType.SELECTION_PRESS_FUNCTION_BLOCK, "PressFunctionBlockSelection");

            // Text string properties and the first group of time limits. The debounce texts spell
            // out their direction, for example "DebounceClosedToOpenTimeLimit".
            PropertyTypes.AddEntry(PropertyType.TEXT_STRING_AUTHOR, "Author");
            PropertyTypes.AddEntry(PropertyType.TEXT_STRING_CONFIGURATION_NAME, "ConfigurationName");
            PropertyTypes.AddEntry(PropertyType.TEXT_STRING_NAME, "Name");
            PropertyTypes.AddEntry(PropertyType.TEXT_STRING_NOTE, "Note");
            PropertyTypes.AddEntry(PropertyType.TEXT_STRING_PROJECT_NAME, "ProjectName");
            PropertyTypes.AddEntry(PropertyType.TIME_LIMIT_BYPASS, "BypassTimeLimit");
            PropertyTypes.AddEntry(PropertyType.TIME_LIMIT_MAXIMUM_ENABLING, "MaximumEnablingTimeLimit");
            PropertyTypes.AddEntry(PropertyType.TIME_LIMIT_DEBOUNCE_CLOSED_OPEN, "DebounceClosedToOpenTimeLimit");
            PropertyTypes.AddEntry(PropertyType.TIME_LIMIT_DEBOUNCE_OPEN_CLOSED, "DebounceOpenToClosedTimeLimit");
            PropertyTypes.AddEntry(PropertyType.TIME_LIMIT_MUTING, "MutingTimeLimit");
            PropertyTypes.AddEntry(PropertyType.TIME_LIMIT_MUTING_END_DELAY, "MutingEndDelayTimeLimit");

            // A mixed tail of properties. ISD_CHANNEL, PRESS_CONTROL_COLOR_CONFIG and
            // CLOSED_LOOP_OUTPUTS sit among the time limits, and the inch timing texts drop the
            // "TimeLimit" suffix.
            PropertyTypes.AddEntry(PropertyType.TIME_LIMIT_DELAY, "DelayTimeLimit");
            PropertyTypes.AddEntry(PropertyType.ISD_CHANNEL, "ISDChannel");
            PropertyTypes.AddEntry(PropertyType.TIME_LIMIT_INCH_PERIOD, "InchPeriod");
            PropertyTypes.AddEntry(PropertyType.TIME_LIMIT_INCH_DUTY_CYCLE, "InchDutyCycle");
            PropertyTypes.AddEntry(PropertyType.PRESS_CONTROL_COLOR_CONFIG, "PressControlColorConfig");
            PropertyTypes.AddEntry(PropertyType.CLOSED_LOOP_OUTPUTS, "ClosedLoopOutputs");

            // "JogTimeLimit" is the only entry added, and it has no PropertyTypes pair. It is
            // separate from "InputNode:Jog", which maps to NODE_INPUT_JOG.
            DeprecatedProperties.Add("JogTimeLimit");
        }

        /// <summary>
        /// Protected and empty, so the class cannot be created with new except from a subclass.
        /// Creating an instance would add nothing, since every member is static.
        /// </summary>
        protected XMLConfiguration()
        {
        }
    }
}
