using System;
using System.Collections.Generic;
using CALVAVO.Device;
using CALVAVO.Displays;
using CALVAVO.Networking;

namespace CALVAVO.Model.Services
{
    /// <summary>
    /// Holds the fixed element names, numeric limits and two-way name/value tables used to read and
    /// write the controller's saved configuration document. Everything is static and filled once by
    /// the static constructor before any member is first used.
    /// </summary>
    public class XMLConfiguration
    {
        /// <summary>
        /// Master ID written into documents this program produces. It sits at the low end of the
        /// accepted master ID range of 2 to 4.
        /// </summary>
        public static readonly int CONFIGURATION_MASTER_ID = 2;
        /// <summary>
        /// Inclusive bounds for the master ID a loaded document may carry. With these values, 2, 3
        /// and 4 pass, and 1 or 5 fall outside.
        /// </summary>
        public static readonly int CONFIGURATION_MASTER_ID_MINIMUM = 2;
        public static readonly int CONFIGURATION_MASTER_ID_MAXIMUM = 4;
        /// <summary>
        /// Inclusive bounds for the format ID. With these values, 1 through 7 make seven accepted
        /// values.
        /// </summary>
        public static readonly int CONFIGURATION_FORMAT_ID_MINIMUM = 1;
        public static readonly int CONFIGURATION_FORMAT_ID_MAXIMUM = 7;
        /// <summary>
        /// Inclusive bounds for the document version. With these values, 2 through 17 make sixteen
        /// accepted versions.
        /// </summary>
        public static readonly int CONFIGURATION_DOCUMENT_VERSION_MINIMUM = 2;
        public static readonly int CONFIGURATION_DOCUMENT_VERSION_MAXIMUM = 17;

        /// <summary>
        /// Element names below are matched against tag text in the document, so changing a string
        /// changes which saved files can be read and what new files contain.
        /// </summary>
        public static readonly string ELEMENT_ID_BSCX = "BERN";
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
        public static readonly string ELEMENT_ID_GROUP = "Group";
        public static readonly string ELEMENT_ID_FUNCTIONAL_PAGES = "FunctionalPages";
        public static readonly string ELEMENT_ID_PAGE = "Page";
        public static readonly string ELEMENT_ID_DIAGNOSTIC = "Diagnostics";
        public static readonly string ELEMENT_ID_PROPERTY = "Property";
        public static readonly string ELEMENT_ID_ENTRY = "Entry";
        public static readonly string ELEMENT_ID_TERMINAL = "Terminal";
        public static readonly string ELEMENT_ID_NODE = "Node";
        public static readonly string ELEMENT_ID_ISD_SENSOR = "ISDSensor";
        public static readonly string ELEMENT_ID_ISD_INPUTS = "ISDInputs";
        public static readonly string ELEMENT_ID_EVENT = "Event";
        /// <summary>
        /// The tag text differs from the constant's name. The document uses
        /// "SelectedNumberOfColors", not "NoOfColors".
        /// </summary>
        public static readonly string ELEMENT_ID_NO_OF_COLORS = "SelectedNumberOfColors";

        /// <summary>
        /// Each table pairs an internal value with its document text. Entries are added only in the
        /// static constructor. The fields are readonly but the tables themselves are not, so any
        /// other code that adds entries would change reading and writing for the whole process.
        /// </summary>
        public static readonly XMLNameValueMap<ModuleType> ModuleTypes = new XMLNameValueMap<ModuleType>();
        public static readonly XMLNameValueMap<ElementType> InputTypes = new XMLNameValueMap<ElementType>();
        public static readonly XMLNameValueMap<ElementType> FunctionBlockTypes = new XMLNameValueMap<ElementType>();
        public static readonly XMLNameValueMap<ElementType> StatusOutputTypes = new XMLNameValueMap<ElementType>();
        public static readonly XMLNameValueMap<ElementType> SafetyOutputTypes = new XMLNameValueMap<ElementType>();
        public static readonly XMLNameValueMap<PropertyType> OutputNodeTypes = new XMLNameValueMap<PropertyType>();
        public static readonly XMLNameValueMap<CircuitType> CircuitTypes = new XMLNameValueMap<CircuitType>();
        public static readonly XMLNameValueMap<IsdNodeType> IsdNodeTypes = new XMLNameValueMap<IsdNodeType>();
        public static readonly XMLNameValueMap<PowerUpType> PowerUpTypes = new XMLNameValueMap<PowerUpType>();
        public static readonly XMLNameValueMap<SystemResetType> SystemResetTypes = new XMLNameValueMap<SystemResetType>();
        public static readonly XMLNameValueMap<ResetType> ResetTypes = new XMLNameValueMap<ResetType>();
        public static readonly XMLNameValueMap<InputTrackingGroupType> InputTrackingGroupTypes = new XMLNameValueMap<InputTrackingGroupType>();
        public static readonly XMLNameValueMap<ManualResetType> ManualResetTypes = new XMLNameValueMap<ManualResetType>();
        public static readonly XMLNameValueMap<ManualResetOptionType> ManualResetOptionTypes = new XMLNameValueMap<ManualResetOptionType>();
        public static readonly XMLNameValueMap<MutingModeType> MutingModeTypes = new XMLNameValueMap<MutingModeType>();
        public static readonly XMLNameValueMap<BypassOverrideModeType> BypassOverrideModeTypes = new XMLNameValueMap<BypassOverrideModeType>();
        public static readonly XMLNameValueMap<InputStartupTestType> InputStartupTestTypes = new XMLNameValueMap<InputStartupTestType>();
        /// <summary>
        /// The field name and the property text "Simulteneity" are spelled this way in the code.
        /// The document text must keep this spelling for existing files to match.
        /// </summary>
        public static readonly XMLNameValueMap<SimultaneityType> SimulteneityTypes = new XMLNameValueMap<SimultaneityType>();
        public static readonly XMLNameValueMap<OutputControlType> OutputControlTypes = new XMLNameValueMap<OutputControlType>();
        public static readonly XMLNameValueMap<DelayType> OutputDelayTypes = new XMLNameValueMap<DelayType>();
        public static readonly XMLNameValueMap<OffDelayCancelType> OffDelayCancelTypes = new XMLNameValueMap<OffDelayCancelType>();
        public static readonly XMLNameValueMap<OffDelayEndLogicType> OffDelayEndLogicTypes = new XMLNameValueMap<OffDelayEndLogicType>();
        /// <summary>
        /// Uses the same enum as OffDelayCancelTypes but registers only two of its three values, so
        /// ControlInputCancels has no text in this table.
        /// </summary>
        public static readonly XMLNameValueMap<OffDelayCancelType> CancelTypes = new XMLNameValueMap<OffDelayCancelType>();
        public static readonly XMLNameValueMap<SignalConventionType> SignalConventionTypes = new XMLNameValueMap<SignalConventionType>();
        public static readonly XMLNameValueMap<FlashingRateType> FlashingRateTypes = new XMLNameValueMap<FlashingRateType>();
        public static readonly XMLNameValueMap<InputClassType> InputClassTypes = new XMLNameValueMap<InputClassType>();
        /// <summary>
        /// Lets boolean properties use the same lookup path as the enum tables, with "True" and
        /// "False" as the document text.
        /// </summary>
        public static readonly XMLNameValueMap<Boolean> BooleanTypes = new XMLNameValueMap<Boolean>();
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
        /// Property names listed here are known to be retired. None of them has an entry in
        /// PropertyTypes.
        /// </summary>
        public static readonly List<String> DeprecatedProperties = new List<string>();

        /// <summary>
        /// Fills every table once per process. The order of AddEntry calls inside one table matters
        /// wherever XMLNameValueMap treats repeated values or names specially. Several tables below
        /// repeat a value or a name, so reorder those entries with care.
        /// </summary>
        static XMLConfiguration()
        {
            // Module names are case-sensitive in the text, for example "XS8Si" next to "XS8nsi".
            // The ISD variant is written as lowercase "isdd".
            ModuleTypes.AddEntry(ModuleType.SC26si, "SC26si");
            ModuleTypes.AddEntry(ModuleType.SC26si_d, "SC26si-d");
            ModuleTypes.AddEntry(ModuleType.SC26si_e, "SC26si-e");
            ModuleTypes.AddEntry(ModuleType.SC26si_de, "SC26si-de");

            ModuleTypes.AddEntry(ModuleType.XS26si, "XS26si");
            ModuleTypes.AddEntry(ModuleType.XS26si_d, "XS26si-d");
            ModuleTypes.AddEntry(ModuleType.XS26si_e, "XS26si-e");
            ModuleTypes.AddEntry(ModuleType.XS26si_de, "XS26si-de");
            ModuleTypes.AddEntry(ModuleType.XS26si_ISDd, "XS26si-isdd");

            ModuleTypes.AddEntry(ModuleType.XS8nsi, "XS8nsi");
            ModuleTypes.AddEntry(ModuleType.XS8Si, "XS8Si");
            ModuleTypes.AddEntry(ModuleType.XS16si, "XS16si");
            ModuleTypes.AddEntry(ModuleType.XS2sso, "XS2sso");
            ModuleTypes.AddEntry(ModuleType.XS4sso, "XS4sso");
            ModuleTypes.AddEntry(ModuleType.XS1rso, "XS1rso");
            ModuleTypes.AddEntry(ModuleType.XS2rso, "XS2rso");

            // The EtherCAT module is written simply as "EtherCAT", not with an SC26si prefix.
            ModuleTypes.AddEntry(ModuleType.SC26si_Ethercat, "EtherCAT");

            // Virtual inputs have their own document names but share this table with physical
            // inputs.
            InputTypes.AddEntry(ElementType.AdjustableValveMonitor, "AdjustableValveMonitor");
            InputTypes.AddEntry(ElementType.BypassSwitch, "BypassSwitch");
            InputTypes.AddEntry(ElementType.EmergencyStop, "EmergencyStop");
            InputTypes.AddEntry(ElementType.BusMonitor, "BusMonitor");
            // Input types and function block types map to the same ElementType enum.
            // EnablingDevice appears in both tables, so the table in use decides which section it
            // belongs to.
            InputTypes.AddEntry(ElementType.ISDDevice, "ISDDevice");
            InputTypes.AddEntry(ElementType.EnablingDevice, "EnablingDevice");
            InputTypes.AddEntry(ElementType.ExternalDeviceMonitoring, "ExternalDeviceMonitoring");
            InputTypes.AddEntry(ElementType.GateSwitch, "GateSwitch");
            InputTypes.AddEntry(ElementType.MutingSensorPair, "MutingSensorPair");
            InputTypes.AddEntry(ElementType.OpticalSensor, "OpticalSensor");
            InputTypes.AddEntry(ElementType.ProtectiveStop, "ProtectiveStop");
            InputTypes.AddEntry(ElementType.RopePull, "RopePull");
            InputTypes.AddEntry(ElementType.SafetyMat, "SafetyMat");
            InputTypes.AddEntry(ElementType.TwoHandControl, "TwoHandControl");
            InputTypes.AddEntry(ElementType.PressControlMuteSensor, "PressControlMuteSensor");
            InputTypes.AddEntry(ElementType.PressControlSQS, "PressControlSQS");
            InputTypes.AddEntry(ElementType.FootPedal, "FootPedal");
            InputTypes.AddEntry(ElementType.CycleInitiation, "CycleInitiation");
            InputTypes.AddEntry(ElementType.CancelOffDelay, "CancelOffDelay");
            InputTypes.AddEntry(ElementType.ManualReset, "ManualReset");
            InputTypes.AddEntry(ElementType.MuteEnable, "MuteEnable");
            InputTypes.AddEntry(ElementType.OnOff, "OnOff");
            InputTypes.AddEntry(ElementType.VirtualCancelOffDelay, "VirtualCancelOffDelay");
            InputTypes.AddEntry(ElementType.VirtualManualReset, "VirtualManualReset");
            InputTypes.AddEntry(ElementType.VirtualMuteEnable, "VirtualMuteEnable");
            InputTypes.AddEntry(ElementType.VirtualOnOff, "VirtualOnOff");


            FunctionBlockTypes.AddEntry(ElementType.Not, "Not");
            FunctionBlockTypes.AddEntry(ElementType.And, "And");
            FunctionBlockTypes.AddEntry(ElementType.Nand, "Nand");
            FunctionBlockTypes.AddEntry(ElementType.Nor, "Nor");
            FunctionBlockTypes.AddEntry(ElementType.Or, "Or");
            FunctionBlockTypes.AddEntry(ElementType.RSFlipFlop, "RSFlipFlop");
            FunctionBlockTypes.AddEntry(ElementType.SRFlipFlop, "SRFlipFlop");
            FunctionBlockTypes.AddEntry(ElementType.Xor, "Xor");
            // Bypass is both a function block and a status output type. Each table resolves it
            // within its own section.
            FunctionBlockTypes.AddEntry(ElementType.Bypass, "Bypass");
            FunctionBlockTypes.AddEntry(ElementType.Delay, "Delay");
            // The document text "OneShot" maps to ElementType.UnderConstruction. The same pair is
            // added again further down this table.
            FunctionBlockTypes.AddEntry(ElementType.UnderConstruction, "OneShot");
            FunctionBlockTypes.AddEntry(ElementType.EnablingDevice, "EnablingDevice");
            FunctionBlockTypes.AddEntry(ElementType.LatchReset, "LatchReset");
            FunctionBlockTypes.AddEntry(ElementType.Muting, "Muting");
            FunctionBlockTypes.AddEntry(ElementType.MutingTHC, "MutingTHC");
            FunctionBlockTypes.AddEntry(ElementType.PressControl, "PressControl");
            FunctionBlockTypes.AddEntry(ElementType.PressControlMode, "PressControlMode");
            FunctionBlockTypes.AddEntry(ElementType.PressControlInputs, "PressControlInputs");
            // Repeats the "OneShot" entry above. How a repeated pair is handled depends on
            // XMLNameValueMap.AddEntry.
            FunctionBlockTypes.AddEntry(ElementType.UnderConstruction, "OneShot");
            // LatchReset already has the text "LatchReset". This adds a second name,
            // "ManualReset", for the same value, so a document using either name resolves to
            // LatchReset. Which text is written back depends on how XMLNameValueMap handles a
            // repeated value.
            FunctionBlockTypes.AddEntry(ElementType.LatchReset, "ManualReset");

            SafetyOutputTypes.AddEntry(ElementType.Relay, "Relay");
            SafetyOutputTypes.AddEntry(ElementType.SolidState, "SolidState");

            StatusOutputTypes.AddEntry(ElementType.Bypass, "Bypass");
            StatusOutputTypes.AddEntry(ElementType.OutputDelayInProgress, "OutputDelayInProgress");
            StatusOutputTypes.AddEntry(ElementType.MuteLamp, "MuteLamp");
            StatusOutputTypes.AddEntry(ElementType.SystemLockout, "SystemLockout");
            StatusOutputTypes.AddEntry(ElementType.TrackInput, "TrackInput");
            StatusOutputTypes.AddEntry(ElementType.TrackInputFault, "TrackInputFault");
            StatusOutputTypes.AddEntry(ElementType.TrackInputFaultAll, "TrackInputFaultAll");
            StatusOutputTypes.AddEntry(ElementType.TrackInputGroup1, "TrackInputGroup1");
            StatusOutputTypes.AddEntry(ElementType.TrackInputGroup2, "TrackInputGroup2");
            StatusOutputTypes.AddEntry(ElementType.TrackInputGroup3, "TrackInputGroup3");
            StatusOutputTypes.AddEntry(ElementType.TrackOutput, "TrackOutput");
            StatusOutputTypes.AddEntry(ElementType.TrackOutputFault, "TrackOutputFault");
            StatusOutputTypes.AddEntry(ElementType.TrackOutputFaultAll, "TrackOutputFaultAll");
            StatusOutputTypes.AddEntry(ElementType.TrackOutputLogicalState, "TrackOutputLogicalState");
            StatusOutputTypes.AddEntry(ElementType.WaitingForManualReset, "WaitingForManualReset");
            StatusOutputTypes.AddEntry(ElementType.TrackFunctionBlock, "TrackFunctionBlock");
            StatusOutputTypes.AddEntry(ElementType.TrackPressFunctionBlock, "TrackPressFunctionBlock");

            // These six node kinds also appear in PropertyTypes with an "OutputNode:" prefix. This
            // table holds the bare names.
            OutputNodeTypes.AddEntry(PropertyType.OutputNodePrimary, "Primary");
            OutputNodeTypes.AddEntry(PropertyType.OutputNodeSecondary, "Secondary");
            OutputNodeTypes.AddEntry(PropertyType.OutputNodeHigh,"High");
            OutputNodeTypes.AddEntry(PropertyType.OutputNodeLow, "Low");
            // "Up" and "Down" map here to OutputNodeUp and OutputNodeDown. In PropertyTypes, the
            // prefixed forms map to OutputPressSelectorUP and OutputPressSelectorDOWN, so the two
            // tables give different enum values for the same node name.
            OutputNodeTypes.AddEntry(PropertyType.OutputNodeUp, "Up");
            OutputNodeTypes.AddEntry(PropertyType.OutputNodeDown, "Down");

            // The "Complimentary" spelling is part of the document text and must stay as written
            // for saved files to match.
            CircuitTypes.AddEntry(CircuitType.Complimentary2Terminal, "Complimentary2Terminal");
            CircuitTypes.AddEntry(CircuitType.Complimentary3Terminal, "Complimentary3Terminal");
            CircuitTypes.AddEntry(CircuitType.ComplimentaryPNPSwitch, "ComplimentaryPNPSwitch");
            CircuitTypes.AddEntry(CircuitType.DualChannel2Terminal, "DualChannel2Terminal");
            CircuitTypes.AddEntry(CircuitType.DualChannel2TerminalCategory4, "DualChannel2TerminalCategory4");
            CircuitTypes.AddEntry(CircuitType.DualChannel3Terminal, "DualChannel3Terminal");
            CircuitTypes.AddEntry(CircuitType.DualChannel3TerminalCategory4, "DualChannel3TerminalCategory4");
            CircuitTypes.AddEntry(CircuitType.DualChannel4Terminal, "DualChannel4Terminal");
            CircuitTypes.AddEntry(CircuitType.DualChannelPNPSwitch, "DualChannelPNPSwitch");
            CircuitTypes.AddEntry(CircuitType.DualComplimentary4Terminal, "DualComplimentary4Terminal");
            CircuitTypes.AddEntry(CircuitType.DualComplimentary5Terminal, "DualComplimentary5Terminal");
            CircuitTypes.AddEntry(CircuitType.DualComplimentaryPNPSwitch, "DualComplimentaryPNPSwitch");
            // The RO and SSO names follow the output terminal labels. The _SC10 variants are
            // separate circuit kinds, not aliases of RO1 or RO2.
            CircuitTypes.AddEntry(CircuitType.RO1, "RO1");
            CircuitTypes.AddEntry(CircuitType.RO2, "RO2");
            CircuitTypes.AddEntry(CircuitType.RO1_SC10, "RO1_SC10");
            CircuitTypes.AddEntry(CircuitType.RO2_SC10, "RO2_SC10");
            CircuitTypes.AddEntry(CircuitType.SafetyMat4Terminal, "SafetyMat4Terminal");
            CircuitTypes.AddEntry(CircuitType.Analog2Terminal, "Analog2Terminal");
            CircuitTypes.AddEntry(CircuitType.Isd2Terminal, "Isd2Terminal");
            CircuitTypes.AddEntry(CircuitType.SingleChannel1Terminal, "SingleChannel1Terminal");
            CircuitTypes.AddEntry(CircuitType.SingleChannel2Terminal, "SingleChannel2Terminal");
            CircuitTypes.AddEntry(CircuitType.SingleChannelPNPSwitch, "SingleChannelPNPSwitch");
            CircuitTypes.AddEntry(CircuitType.SSO1A, "SSO1A");
            CircuitTypes.AddEntry(CircuitType.SSO1AB, "SSO1AB");
            CircuitTypes.AddEntry(CircuitType.SSO1B, "SSO1B");
            CircuitTypes.AddEntry(CircuitType.SSO2A, "SSO2A");
            CircuitTypes.AddEntry(CircuitType.SSO2AB, "SSO2AB");
            CircuitTypes.AddEntry(CircuitType.SSO2B, "SSO2B");
            CircuitTypes.AddEntry(CircuitType.SSO3A, "SSO3A");
            CircuitTypes.AddEntry(CircuitType.SSO3AB, "SSO3AB");
            CircuitTypes.AddEntry(CircuitType.SSO3B, "SSO3B");
            CircuitTypes.AddEntry(CircuitType.SSO4A, "SSO4A");
            CircuitTypes.AddEntry(CircuitType.SSO4AB, "SSO4AB");
            CircuitTypes.AddEntry(CircuitType.SSO4B, "SSO4B");
            CircuitTypes.AddEntry(CircuitType.StatusOutput, "StatusOutput");
            CircuitTypes.AddEntry(CircuitType.PressStatusThreeTerminal, "PressStatusThreeTerminal");
            CircuitTypes.AddEntry(CircuitType.PressStatusTwoTerminal, "PressStatusTwoTerminal");

            IsdNodeTypes.AddEntry(IsdNodeType.CONNECTION_BOX, "CONNECTION_BOX");
            IsdNodeTypes.AddEntry(IsdNodeType.DOOR_SWITCH, "DOOR_SWITCH");
            IsdNodeTypes.AddEntry(IsdNodeType.E_STOP, "E_STOP");

            PowerUpTypes.AddEntry(PowerUpType.Automatic, "Automatic");
            PowerUpTypes.AddEntry(PowerUpType.Manual, "Manual");
            PowerUpTypes.AddEntry(PowerUpType.Normal, "Normal");

            // SystemResetTypes and ResetTypes use the same two texts but separate enums, so one
            // string cannot be shared across both tables.
            SystemResetTypes.AddEntry(SystemResetType.Monitored, "Monitored");
            SystemResetTypes.AddEntry(SystemResetType.NonMonitored, "NonMonitored");

            ResetTypes.AddEntry(ResetType.Monitored, "Monitored");
            ResetTypes.AddEntry(ResetType.NonMonitored, "NonMonitored");

            InputTrackingGroupTypes.AddEntry(InputTrackingGroupType.InputGroup1, "InputGroup1");
            InputTrackingGroupTypes.AddEntry(InputTrackingGroupType.InputGroup2, "InputGroup2");
            InputTrackingGroupTypes.AddEntry(InputTrackingGroupType.InputGroup3, "InputGroup3");

            // ManualResetTypes has its own "Manual" and "Automatic" entries. These do not overlap
            // with PowerUpTypes because each table is looked up separately.
            ManualResetTypes.AddEntry(ManualResetType.Manual, "Manual");
            ManualResetTypes.AddEntry(ManualResetType.Automatic, "Automatic");

            ManualResetOptionTypes.AddEntry(ManualResetOptionType.ManualPowerUp, "ManualPowerUp");
            ManualResetOptionTypes.AddEntry(ManualResetOptionType.System, "System");
            // These three names match status output names, but here they map to
            // ManualResetOptionType, not ElementType.
            ManualResetOptionTypes.AddEntry(ManualResetOptionType.TrackInputGroup1, "TrackInputGroup1");
            ManualResetOptionTypes.AddEntry(ManualResetOptionType.TrackInputGroup2, "TrackInputGroup2");
            ManualResetOptionTypes.AddEntry(ManualResetOptionType.TrackInputGroup3, "TrackInputGroup3");

            MutingModeTypes.AddEntry(MutingModeType.Exit, "Exit");
            MutingModeTypes.AddEntry(MutingModeType.OnePair, "OnePair");
            MutingModeTypes.AddEntry(MutingModeType.TwoPair, "TwoPair");
            MutingModeTypes.AddEntry(MutingModeType.TwoPairDirectional, "TwoPairDirectional");
            MutingModeTypes.AddEntry(MutingModeType.OnePairRobotics, "OnePairRobotics");

            OneShotTypes.AddEntry(OneShotType.Normal, "Normal");
            OneShotTypes.AddEntry(OneShotType.Heartbeat, "Heartbeat");

            BypassOverrideModeTypes.AddEntry(BypassOverrideModeType.None, "None");
            BypassOverrideModeTypes.AddEntry(BypassOverrideModeType.Bypass, "Bypass");
            BypassOverrideModeTypes.AddEntry(BypassOverrideModeType.MuteDependentOverride, "MuteDependentOverride");

            InputStartupTestTypes.AddEntry(InputStartupTestType.Off, "Off");
            InputStartupTestTypes.AddEntry(InputStartupTestType.On, "On");

            SimulteneityTypes.AddEntry(SimultaneityType.Concurrent, "Concurrent");
            SimulteneityTypes.AddEntry(SimultaneityType.Simultaneous, "Simultaneous");

            OutputControlTypes.AddEntry(OutputControlType.Primary, "Primary");
            OutputControlTypes.AddEntry(OutputControlType.Secondary, "Secondary");

            OutputDelayTypes.AddEntry(DelayType.None, "None");
            OutputDelayTypes.AddEntry(DelayType.OffDelay, "OffDelay");
            OutputDelayTypes.AddEntry(DelayType.OnDelay, "OnDelay");

            OffDelayCancelTypes.AddEntry(OffDelayCancelType.DoNotCancel, "DoNotCancel");
            OffDelayCancelTypes.AddEntry(OffDelayCancelType.ControlInputCancels, "ControlInputCancels");
            OffDelayCancelTypes.AddEntry(OffDelayCancelType.CancelDelayNodeCancels, "CancelDelayNodeCancels");
            // One-shot cancel modes share the "DoNotCancel" text with off-delay cancel, but they
            // live in their own table and enum.
            OneShotCancelTypes.AddEntry(OneShotCancelType.DoNotCancel, "DoNotCancel");
            OneShotCancelTypes.AddEntry(OneShotCancelType.CancelOneShotCancels, "CancelOneShotCancels");

            OffDelayEndLogicTypes.AddEntry(OffDelayEndLogicType.KeepOn, "KeepOn");
            OffDelayEndLogicTypes.AddEntry(OffDelayEndLogicType.TurnOff, "TurnOff");

            CancelTypes.AddEntry(OffDelayCancelType.DoNotCancel, "DoNotCancel");
            CancelTypes.AddEntry(OffDelayCancelType.CancelDelayNodeCancels, "CancelDelayNodeCancels");

            // The text starts with a digit ("0VDC", "24VDC"), while the enum names put VDC first.
            SignalConventionTypes.AddEntry(SignalConventionType.VDC0, "0VDC");
            SignalConventionTypes.AddEntry(SignalConventionType.VDC24, "24VDC");

            FlashingRateTypes.AddEntry(FlashingRateType.None, "None");
            FlashingRateTypes.AddEntry(FlashingRateType.Normal, "Normal");
            FlashingRateTypes.AddEntry(FlashingRateType.Fast, "Fast");

            InputClassTypes.AddEntry(InputClassType.Regular, "Regular");
            InputClassTypes.AddEntry(InputClassType.Reset, "Reset");

            BooleanTypes.AddEntry(true, "True");
            BooleanTypes.AddEntry(false, "False");

            NodeVisibilityTypes.AddEntry(NodeVisibility.Visible, "Visible");
            NodeVisibilityTypes.AddEntry(NodeVisibility.Collapsed, "Collapsed");

            // None is paired with the empty string. An attribute present but empty therefore maps
            // to None when the map matches exact text.
            NodePolarityTypes.AddEntry(NodePolarity.None, "");
            NodePolarityTypes.AddEntry(NodePolarity.Normal, "Normal");
            NodePolarityTypes.AddEntry(NodePolarity.Inverted, "Inverted");

            // Same empty-string rule as polarity: empty text stands for NodeMutability.None.
            NodeMutabilityTypes.AddEntry(NodeMutability.None, "");
            NodeMutabilityTypes.AddEntry(NodeMutability.Normal, "Normal");
            NodeMutabilityTypes.AddEntry(NodeMutability.Muted, "Muted");

            LinkOptionTypes.AddEntry(LinkOptionType.AutoNegotiate, "AutoNegotiate");
            LinkOptionTypes.AddEntry(LinkOptionType.FullDuplex10MBPS, "FullDuplex10MBPS");
            LinkOptionTypes.AddEntry(LinkOptionType.FullDuplex100MBPS, "FullDuplex100MBPS");
            LinkOptionTypes.AddEntry(LinkOptionType.HalfDuplex10MBPS, "HalfDuplex10MBPS");
            LinkOptionTypes.AddEntry(LinkOptionType.HalfDuplex100MBPS, "HalfDuplex100MBPS");

            // Word order for 32-bit values sent over the network. LSW is the least significant
            // 16-bit word and MSW the most significant one.
            NumericalFormat32BitTypes.AddEntry(NumericalFormat32Bit.SendLSWThenMSW, "SendLSWThenMSW");
            NumericalFormat32BitTypes.AddEntry(NumericalFormat32Bit.SendMSWThenLSW, "SendMSWThenLSW");

            StringLengthTypes.AddEntry(StringLengthType.Length16Bit, "Length16Bit");
            StringLengthTypes.AddEntry(StringLengthType.Length32Bit, "Length32Bit");

            PropertyTypes.AddEntry(PropertyType.ActuationCode, "ActuationCode");
            PropertyTypes.AddEntry(PropertyType.Circuit, "Circuit");
            PropertyTypes.AddEntry(PropertyType.CreationDate, "CreationDate");
            PropertyTypes.AddEntry(PropertyType.SafetyOutputDelay, "SafetyOutputDelay");
            PropertyTypes.AddEntry(PropertyType.VoltageRange, "VoltageRange");
            PropertyTypes.AddEntry(PropertyType.EnableStartupTest, "EnableStartupTest");

            PropertyTypes.AddEntry(PropertyType.HasDisplay, "HasDisplay");
            PropertyTypes.AddEntry(PropertyType.HasEthernet, "HasEthernet");
            PropertyTypes.AddEntry(PropertyType.IsExpandable, "IsExpandable");
            PropertyTypes.AddEntry(PropertyType.HasIsd, "HasIsd");
            PropertyTypes.AddEntry(PropertyType.SupportAnalogInput, "SupportAnalogInput");
            PropertyTypes.AddEntry(PropertyType.InputActiveLockout, "InputActiveLockout");
            PropertyTypes.AddEntry(PropertyType.MonitoredReset, "MonitoredReset");
            PropertyTypes.AddEntry(PropertyType.MuteOnPowerUp, "MuteOnPowerUp");
            PropertyTypes.AddEntry(PropertyType.EthercatEnabled, "EthercatEnabled");
            PropertyTypes.AddEntry(PropertyType.ProfinetEnabled, "ProfinetEnabled");
            // The text differs from the enum name. IsVoltage24 is stored as "Is24VoltageModel".
            PropertyTypes.AddEntry(PropertyType.IsVoltage24, "Is24VoltageModel");
            PropertyTypes.AddEntry(PropertyType.DisableTestPulse, "DisableTestPulse");
            PropertyTypes.AddEntry(PropertyType.ManualUpstrokeSetting, "ManualUpstrokeSetting");
            PropertyTypes.AddEntry(PropertyType.HasClosedLoopOutputControl, "HasClosedLoopOutputControl");
            PropertyTypes.AddEntry(PropertyType.IsSingleSignalInitiation, "IsSingleSignalInitiation");
            PropertyTypes.AddEntry(PropertyType.IsPressDualPressure, "IsPressDualPressure");

            PropertyTypes.AddEntry(PropertyType.BypassOverrideMode, "BypassOverrideMode");
            PropertyTypes.AddEntry(PropertyType.MutingMode, "MutingMode");
            PropertyTypes.AddEntry(PropertyType.OutputControl, "OutputControl");
            PropertyTypes.AddEntry(PropertyType.PowerUpMode, "PowerUpMode");
            PropertyTypes.AddEntry(PropertyType.OneShotMode, "OneShotMode");
            PropertyTypes.AddEntry(PropertyType.SignalConvention, "SignalConvention");
            PropertyTypes.AddEntry(PropertyType.FlashingRate, "FlashingRate");
            PropertyTypes.AddEntry(PropertyType.LogicType, "LogicType");
            PropertyTypes.AddEntry(PropertyType.Simulteneity, "Simulteneity");

            PropertyTypes.AddEntry(PropertyType.EthernetSettings, "EthernetSettings");
            PropertyTypes.AddEntry(PropertyType.ModbusSettings, "ModbusSettings");
            PropertyTypes.AddEntry(PropertyType.EIPPCCCSettings, "EIPPCCCSettings");
            // The text differs from the enum name. DataTimeoutSetting is stored as
            // "NetworkTimeout".
            PropertyTypes.AddEntry(PropertyType.DataTimeoutSetting, "NetworkTimeout");

            // The empty property name maps to PropertyType.None, so an empty name in the document
            // resolves to None rather than being unknown.
            PropertyTypes.AddEntry(PropertyType.None, "");

            // Node properties use a "Kind:Name" form. Code reading these names must keep the colon
            // and the prefix.
            PropertyTypes.AddEntry(PropertyType.InputNodePrimary, "InputNode:Primary");
            PropertyTypes.AddEntry(PropertyType.InputNodeAVM, "InputNode:AVM");
            PropertyTypes.AddEntry(PropertyType.InputNodeBypass, "InputNode:Bypass");
            PropertyTypes.AddEntry(PropertyType.InputNodeCancelDelay, "InputNode:CancelDelay");
            PropertyTypes.AddEntry(PropertyType.InputNodeEDM, "InputNode:EDM");
            PropertyTypes.AddEntry(PropertyType.InputNodeEnablingDevice, "InputNode:EnablingDevice");
            PropertyTypes.AddEntry(PropertyType.InputNodeESRP, "InputNode:ESRP");
            PropertyTypes.AddEntry(PropertyType.InputNodeFaultReset, "InputNode:FaultReset");
            PropertyTypes.AddEntry(PropertyType.InputNodeJog, "InputNode:Jog");
            PropertyTypes.AddEntry(PropertyType.InputNodeLatchReset, "InputNode:LatchReset");
            PropertyTypes.AddEntry(PropertyType.InputNodeMuteEnable, "InputNode:MuteEnable");
            PropertyTypes.AddEntry(PropertyType.InputNodeMutePair1, "InputNode:MutePair1");
            PropertyTypes.AddEntry(PropertyType.InputNodeMutePair2, "InputNode:MutePair2");
            PropertyTypes.AddEntry(PropertyType.InputNodeReset, "InputNode:Reset");
            PropertyTypes.AddEntry(PropertyType.InputNodeResetEnable, "InputNode:ResetEnable");
            PropertyTypes.AddEntry(PropertyType.InputNodeSet, "InputNode:Set");
            PropertyTypes.AddEntry(PropertyType.InputNodeTHC, "InputNode:THC");
            // Several press-control values drop "Node" from their enum names, but the text still
            // uses the "InputNode:" prefix.
            PropertyTypes.AddEntry(PropertyType.InputPressControlTOS, "InputNode:PressControlTOS");
            PropertyTypes.AddEntry(PropertyType.InputPressControlBOS, "InputNode:PressControlBOS");
            PropertyTypes.AddEntry(PropertyType.InputPressControlMode, "InputNode:PressControlMode");
            // The mode inputs are stored without the "PressControl" part, for example
            // "InputNode:ModeRun" for InputPressControlModeRun.
            PropertyTypes.AddEntry(PropertyType.InputPressControlModeRun, "InputNode:ModeRun");
            PropertyTypes.AddEntry(PropertyType.InputPressControlModeInchUp, "InputNode:ModeInchUp");
            PropertyTypes.AddEntry(PropertyType.InputPressControlModeInchDown, "InputNode:ModeInchDown");
            PropertyTypes.AddEntry(PropertyType.InputPressControlInputs, "InputNode:PressControlInputs");
            // The enum value PressControlPIP has no "Input" prefix, but its text is still
            // "InputNode:PressControlPIP".
            PropertyTypes.AddEntry(PropertyType.PressControlPIP, "InputNode:PressControlPIP");
            PropertyTypes.AddEntry(PropertyType.InputPressControlSQS, "InputNode:PressControlSQS");
            PropertyTypes.AddEntry(PropertyType.InputPressControlMutSafety, "InputNode:PressControlMutSafety");
            PropertyTypes.AddEntry(PropertyType.InputPressControlFootPd, "InputNode:PressControlFootPd");
            PropertyTypes.AddEntry(PropertyType.InputPressControlPressure, "InputNode:PressControlPressure");
            PropertyTypes.AddEntry(PropertyType.InputPressControlMuteSensor, "InputNode:PressControlMuteSensor");

            PropertyTypes.AddEntry(PropertyType.OutputNodePrimary, "OutputNode:Primary");
            PropertyTypes.AddEntry(PropertyType.OutputNodeSecondary, "OutputNode:Secondary");
            PropertyTypes.AddEntry(PropertyType.OutputNodeHigh, "OutputNode:High");
            PropertyTypes.AddEntry(PropertyType.OutputNodeLow, "OutputNode:Low");
            // Prefixed Up and Down map to the press selector values, which differ from
            // OutputNodeUp and OutputNodeDown in OutputNodeTypes.
            PropertyTypes.AddEntry(PropertyType.OutputPressSelectorUP, "OutputNode:Up");
            PropertyTypes.AddEntry(PropertyType.OutputPressSelectorDOWN, "OutputNode:Down");

            PropertyTypes.AddEntry(PropertyType.MasterLocation, "MasterLocation");
            PropertyTypes.AddEntry(PropertyType.ReferenceLocations, "ReferenceLocations");

            PropertyTypes.AddEntry(PropertyType.ProjectDate, "ProjectDate");

            PropertyTypes.AddEntry(PropertyType.LinkToSafetyOutputSelection, "LinkToSafetyOutputSelection");
            PropertyTypes.AddEntry(PropertyType.ManualResetSelection, "ManualResetSelection");
            PropertyTypes.AddEntry(PropertyType.ModuleSelection, "ModuleSelection");
            PropertyTypes.AddEntry(PropertyType.ResetOptions, "ResetOptions");
            PropertyTypes.AddEntry(PropertyType.SafetyOutputSelection, "SafetyOutputSelection");
            PropertyTypes.AddEntry(PropertyType.InputSelection, "InputSelection");
            PropertyTypes.AddEntry(PropertyType.MutingBlockSelection, "MutingBlockSelection");
            PropertyTypes.AddEntry(PropertyType.BypassBlockSelection, "BypassBlockSelection");

            PropertyTypes.AddEntry(PropertyType.VirtualStatusOutputNumber, "VirtualStatusOutputNumber");
            PropertyTypes.AddEntry(PropertyType.VirtualInputBitIndex, "VirtualInputBitIndex");
            PropertyTypes.AddEntry(PropertyType.VirtualResetBitIndex, "VirtualResetBitIndex");

            PropertyTypes.AddEntry(PropertyType.FunctionBlockSelection, "FunctionBlockSelection");
            PropertyTypes.AddEntry(PropertyType.EthercatLocation, "EthercatLocation");
            PropertyTypes.AddEntry(PropertyType.ProfinetLocation, "ProfinetLocation");
            PropertyTypes.AddEntry(PropertyType.PressFunctionBlockSelection, "PressFunctionBlockSelection");

            PropertyTypes.AddEntry(PropertyType.Author, "Author");
            PropertyTypes.AddEntry(PropertyType.ConfigurationName, "ConfigurationName");
            PropertyTypes.AddEntry(PropertyType.Name, "Name");
            PropertyTypes.AddEntry(PropertyType.Note, "Note");
            PropertyTypes.AddEntry(PropertyType.ProjectName, "ProjectName");
            PropertyTypes.AddEntry(PropertyType.BypassTimeLimit, "BypassTimeLimit");
            PropertyTypes.AddEntry(PropertyType.MaximumEnablingTimeLimit, "MaximumEnablingTimeLimit");
            PropertyTypes.AddEntry(PropertyType.DebounceClosedToOpenTimeLimit, "DebounceClosedToOpenTimeLimit");
            PropertyTypes.AddEntry(PropertyType.DebounceOpenToClosedTimeLimit, "DebounceOpenToClosedTimeLimit");
            PropertyTypes.AddEntry(PropertyType.MutingTimeLimit, "MutingTimeLimit");
            PropertyTypes.AddEntry(PropertyType.MutingEndDelayTimeLimit, "MutingEndDelayTimeLimit");

            PropertyTypes.AddEntry(PropertyType.DelayTimeLimit, "DelayTimeLimit");
            PropertyTypes.AddEntry(PropertyType.ISDChannel, "ISDChannel");
            PropertyTypes.AddEntry(PropertyType.InchPeriod, "InchPeriod");
            PropertyTypes.AddEntry(PropertyType.InchDutyCycle, "InchDutyCycle");
            PropertyTypes.AddEntry(PropertyType.PressControlColorConfig, "PressControlColorConfig");
            PropertyTypes.AddEntry(PropertyType.ClosedLoopOutputs, "ClosedLoopOutputs");

            // A property found under this name is treated as retired. It has no PropertyTypes
            // entry, so a lookup by its name there finds nothing.
            DeprecatedProperties.Add("JogTimeLimit");
        }

        /// <summary>
        /// Protected and empty so the class can be subclassed. The members are all static, so an
        /// instance adds no state of its own.
        /// </summary>
        protected XMLConfiguration()
        {
        }
    }
}
