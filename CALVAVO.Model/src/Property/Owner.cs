/*
 * Keeps the property objects of one element, at most one per PropertyType, keyed by each
 * property's own Type. Input and output nodes are also indexed in two side dictionaries.
 * AddProperty is the only way in: it fills the main store and the matching index and sets the
 * property's Owner back-reference, and ResetPropertyList empties all three stores together. Every
 * named accessor goes through LookupProperty followed by an 'as' cast, so it yields null both when
 * the type was never added and when the stored object has a different class. DoesDefinitionMatch
 * compares only which types are present, and CreateCopy rebuilds a new Owner from per-property
 * copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALVAVO.Model.Property
{
    /// <summary>
    /// Enumerating yields each stored property once, from the main dictionary only. Nodes held in
    /// the side indexes are not repeated.
    /// </summary>
    public class Owner : IEnumerable<Base>
    {
        /// <summary>
        /// The element this set belongs to. Neither the constructor nor AddProperty sets it;
        /// CreateCopy passes the same reference on to the copy.
        /// </summary>
        private Element.Base _Parent;
        /// <summary>
        /// The main store, keyed by each property's Type, so a second property of the same type
        /// cannot be added.
        /// </summary>
        private readonly Dictionary<PropertyType, Base> _Properties = new Dictionary<PropertyType, Base>();
        /// <summary>
        /// Input and output nodes are also stored in _Properties. AddProperty and ResetPropertyList
        /// keep these two indexes in step with it.
        /// </summary>
        private readonly Dictionary<PropertyType, InputNode> _InputNodes = new Dictionary<PropertyType, InputNode>();
        private readonly Dictionary<PropertyType, OutputNode> _OutputNodes = new Dictionary<PropertyType, OutputNode>();
                
        public Owner()
        {            
        }

        /// <summary>
        /// All three dictionaries are cleared together so the node indexes never hold properties
        /// the main store has dropped. Parent and the removed properties' Owner references are left
        /// unchanged.
        /// </summary>
        public void ResetPropertyList()
        {
            _Properties.Clear();
            _InputNodes.Clear();
            _OutputNodes.Clear();
        }
        
        /// <summary>
        /// Dictionary.Add throws ArgumentException when a property of the same Type is already
        /// present. It runs before anything else changes, so a rejected property gets no Owner and
        /// enters no index. A null argument fails at newProperty.Type.
        /// </summary>
        public void AddProperty(Base newProperty)
        {
            _Properties.Add(newProperty.Type, newProperty);
            // Sets the back-reference that lets the property reach this set.
            newProperty.Owner = this;

            // This could be done on an as needed basis, but doing it here shouldn't matter.
            // It's probably worth the trade off in performance.
            if (newProperty is InputNode)
            {
                _InputNodes.Add(newProperty.Type, newProperty as InputNode);
            }

            if (newProperty is OutputNode)
            {
                _OutputNodes.Add(newProperty.Type, newProperty as OutputNode);
            }
        }

        /// <summary>
        /// Plain back-reference to the parent element. The setter validates nothing and raises no
        /// event.
        /// </summary>
        public Element.Base Parent
        {
            get { return _Parent;  }
            set
            {
                if (_Parent != value)
                {
                    _Parent = value;
                }
            }
        }

        /// <summary>
        /// Returns null rather than throwing when the type is absent, which is what lets every
        /// accessor below report a missing property as null. Example: on a set holding only a Name
        /// property, LookupProperty(PropertyType.TEXT_STRING_NOTE) returns null, and so does the
        /// Note accessor.
        /// </summary>
        public Base LookupProperty(PropertyType propertyType)
        {
            if (_Properties.ContainsKey(propertyType))
            {
                return _Properties[propertyType];
            }
            else
            {
                return null;
            }
        }

        // Explicit properties.
        public ActuationCode ActuationCode { get { return LookupProperty(PropertyType.ACTUATION_CODE) as ActuationCode; } }
        /// <summary>
        /// Each accessor returns the stored object itself, not a copy, so changes made through it
        /// change this set's data.
        /// </summary>
        public Model.Property.TextStrings.Author Author { get { return LookupProperty(PropertyType.TEXT_STRING_AUTHOR) as Model.Property.TextStrings.Author; } }
        public Model.Property.TextStrings.ConfigurationName ConfigurationName { get { return LookupProperty(PropertyType.TEXT_STRING_CONFIGURATION_NAME) as Model.Property.TextStrings.ConfigurationName; } }
        public Model.Property.TextStrings.Name Name { get { return LookupProperty(PropertyType.TEXT_STRING_NAME) as Model.Property.TextStrings.Name; } }
        public NetworkTimeout NetworkTimeout { get { return LookupProperty(PropertyType.NETWORK_TIMEOUT) as NetworkTimeout; } }
        public Model.Property.TextStrings.Note Note { get { return LookupProperty(PropertyType.TEXT_STRING_NOTE) as Model.Property.TextStrings.Note; } }
        public Model.Property.TextStrings.ProjectName ProjectName { get { return LookupProperty(PropertyType.TEXT_STRING_PROJECT_NAME) as Model.Property.TextStrings.ProjectName; } }
        public Model.Property.Circuit Circuit { get { return LookupProperty(PropertyType.CIRCUIT) as Model.Property.Circuit; } }

        // Time Limits.
        public Model.Property.TimeLimits.Bypass BypassTimeLimit { get { return LookupProperty(PropertyType.TIME_LIMIT_BYPASS) as Model.Property.TimeLimits.Bypass; } }
        public Model.Property.TimeLimits.Muting Muting { get { return LookupProperty(PropertyType.TIME_LIMIT_MUTING) as Model.Property.TimeLimits.Muting; } }
        public Model.Property.TimeLimits.MutingEndDelay MutingEndDelay { get { return LookupProperty(PropertyType.TIME_LIMIT_MUTING_END_DELAY) as Model.Property.TimeLimits.MutingEndDelay; } }

        /// <summary>
        /// Same lookup-and-cast as the single-line accessors, just written over several lines.
        /// </summary>
        public Model.Property.TimeLimits.InchPeriod InchPeriod
        {
            get { return LookupProperty(PropertyType.TIME_LIMIT_INCH_PERIOD) as Model.Property.TimeLimits.InchPeriod; }
        }
        public Model.Property.TimeLimits.InchDutyCycle InchDutyCycle
        {
            get { return LookupProperty(PropertyType.TIME_LIMIT_INCH_DUTY_CYCLE) as Model.Property.TimeLimits.InchDutyCycle; }
        }

        // Input Nodes.
        public InputNodePrimary InputNodePrimary { get { return LookupProperty(PropertyType.NODE_INPUT_PRIMARY) as InputNodePrimary; } }
        /// <summary>
        /// Returns null when no property of this type was added, or when the stored object is not
        /// of this class.
        /// </summary>
        public InputNodeTHC InputNodeTHC { get { return LookupProperty(PropertyType.NODE_INPUT_THC) as InputNodeTHC; } }

        // Primary safety circuit for mute Circuit.
        public InputNodeMutePair1 InputNodeMutePair1 { get { return LookupProperty(PropertyType.NODE_INPUT_MUTE_PAIR_1) as InputNodeMutePair1; } }       // Only valid on Mute Circuits.
        /// <summary>
        /// The lookup does not check what kind of circuit the parent is. On any circuit it returns
        /// the property if one was added and null otherwise.
        /// </summary>
        public InputNodeMutePair2 InputNodeMutePair2 { get { return LookupProperty(PropertyType.NODE_INPUT_MUTE_PAIR_2) as InputNodeMutePair2; } }       // Only valid on Mute Circuits.

        public InputNodeMuteEnable InputNodeMuteEnable { get { return LookupProperty(PropertyType.NODE_INPUT_MUTE_ENABLE) as InputNodeMuteEnable; } }    // Only valid on Mute Expander Circuits
        public InputNodeBypass InputNodeBypass { get { return LookupProperty(PropertyType.NODE_INPUT_BYPASS) as InputNodeBypass; } }                    // Only valid on Bypass Expander Circuits
        public InputNodeEnablingDevice InputNodeEnablingDevice { get { return LookupProperty(PropertyType.NODE_INPUT_ENABLING_DEVICE) as InputNodeEnablingDevice; } }  // Only valid on Enabling Device Circuits.
        public InputNodeESRP InputNodeESRP { get { return LookupProperty(PropertyType.NODE_INPUT_ESRP) as InputNodeESRP; } }                          // Only valid on Emergency Stop Relay Preventer Circuits.
        public InputNodeSet InputNodeSet { get { return LookupProperty(PropertyType.NODE_INPUT_SET) as InputNodeSet; } }                             // Only valid on ESRP Circuits.
        public InputNodeReset InputNodeReset { get { return LookupProperty(PropertyType.NODE_INPUT_RESET) as InputNodeReset; } }                          // Only valid on ESRP Circuits.
        public InputNodeResetEnable InputNodeResetEnable { get { return LookupProperty(PropertyType.NODE_INPUT_RESET_ENABLE) as InputNodeResetEnable; } }
        
        public InputNodeJog InputNodeJog { get { return LookupProperty(PropertyType.NODE_INPUT_JOG) as InputNodeJog; } }                            // Only valid on Two-Hand Control Circuits.
        
        public InputNodeAVM InputNodeAVM { get { return LookupProperty(PropertyType.NODE_INPUT_AVM) as InputNodeAVM; } }                             // Only valid on Two-Hand Control Circuits.
        public InputNodeEDM InputNodeEDM { get { return LookupProperty(PropertyType.NODE_INPUT_EDM) as InputNodeEDM; } }                             // Only valid on Two-Hand Control Circuits.
        public InputNodeCancelDelay InputNodeCancelDelay { get { return LookupProperty(PropertyType.NODE_INPUT_CANCEL_DELAY) as InputNodeCancelDelay; } }       // Only valid on Delay Type Circuits.

        public InputNodeLatchReset InputNodeLatchReset { get { return LookupProperty(PropertyType.NODE_INPUT_LATCH_RESET) as InputNodeLatchReset; } }
        public InputNodeFaultReset InputNodeFaultReset { get { return LookupProperty(PropertyType.NODE_INPUT_FAULT_RESET) as InputNodeFaultReset; } }

        // Output Nodes.
        public OutputNodePrimary OutputNodePrimary { get { return LookupProperty(PropertyType.NODE_OUTPUT_PRIMARY) as OutputNodePrimary; } }
        public OutputNodeSecondary OutputNodeSecondary { get { return LookupProperty(PropertyType.NODE_OUTPUT_SECONDARY) as OutputNodeSecondary; } }
        public OutputNodeHigh OutputNodeHigh { get { return LookupProperty(PropertyType.NODE_OUTPUT_HIGH) as OutputNodeHigh; } }
        public OutputNodeLow OutputNodeLow { get { return LookupProperty(PropertyType.NODE_OUTPUT_LOW) as OutputNodeLow; } }
        public OutputNodeUp OutputNodeUp { get { return LookupProperty(PropertyType.NODE_OUTPUT_UP) as OutputNodeUp; } }
        public OutputNodeDown OutputNodeDown { get { return LookupProperty(PropertyType.NODE_OUTPUT_DOWN) as OutputNodeDown; } }


        /// <summary>
        /// The accessor's name differs from its class name; callers use the accessor name, and the
        /// key is TIME_LIMIT_MAXIMUM_ENABLING.
        /// </summary>
        public Model.Property.TimeLimits.MaximumEnabling MaximumEnablingTime { get { return LookupProperty(PropertyType.TIME_LIMIT_MAXIMUM_ENABLING) as Model.Property.TimeLimits.MaximumEnabling; } }
        
        // Booleans.
        public Model.Property.Booleans.MonitoredReset MonitoredReset { get { return LookupProperty(PropertyType.BOOLEAN_MONITORED_RESET) as Model.Property.Booleans.MonitoredReset; } }
        public Model.Property.Booleans.EnableStartupTest EnableStartupTest { get { return LookupProperty(PropertyType.BOOLEAN_ENABLE_STARTUP_TEST) as Model.Property.Booleans.EnableStartupTest; } }
        public Model.Property.Booleans.IsExpandable IsExpandable { get { return LookupProperty(PropertyType.BOOLEAN_IS_EXPANDABLE) as Model.Property.Booleans.IsExpandable; } }
        public Model.Property.Booleans.HasDisplay HasDisplay { get { return LookupProperty(PropertyType.BOOLEAN_HAS_DISPLAY) as Model.Property.Booleans.HasDisplay; } }
        public Model.Property.Booleans.HasIsd HasIsd { get { return LookupProperty(PropertyType.BOOLEAN_HAS_ISD) as Model.Property.Booleans.HasIsd; } }
        public Model.Property.Booleans.HasEthernet HasEthernet { get { return LookupProperty(PropertyType.BOOLEAN_HAS_ETHERNET) as Model.Property.Booleans.HasEthernet; } }
        public Model.Property.Booleans.HasAnalogInput HasAnalogInput { get { return LookupProperty(PropertyType.BOOLEAN_HAS_ANALOG_INPUT) as Model.Property.Booleans.HasAnalogInput; } }
        /// <summary>
        /// Keyed by BOOLEAN_DISABLETESTPULSE, which has no underscore between its words, unlike
        /// most other keys.
        /// </summary>
        public Model.Property.Booleans.DisableTestPulse DisableTestPulse { get { return LookupProperty(PropertyType.BOOLEAN_DISABLETESTPULSE) as Model.Property.Booleans.DisableTestPulse; } }
        public Model.Property.Booleans.InputActiveLockout InputActiveLockout { get { return LookupProperty(PropertyType.BOOLEAN_INPUT_ACTIVE_LOCKOUT) as Model.Property.Booleans.InputActiveLockout; } }
        public Model.Property.Booleans.ManualUpstrokeSetting ManualUpstrokeSetting { get { return LookupProperty(PropertyType.BOOLEAN_MANUAL_UPSTROKE_SETTING) as Model.Property.Booleans.ManualUpstrokeSetting; } }
        public Model.Property.Booleans.HasClosedLoopOutputControl HasClosedLoopOutputControl { get { return LookupProperty(PropertyType.BOOLEAN_HAS_CLOSED_LOOP_OUTPUT_CONTROL) as Model.Property.Booleans.HasClosedLoopOutputControl; } }
        public Model.Property.Booleans.IsSingleSignalInitiation IsSingleSignalInitiation { get { return LookupProperty(PropertyType.BOOLEAN_IS_SINGLE_SIGNAL_INITIATION) as Model.Property.Booleans.IsSingleSignalInitiation; } }
        public Model.Property.Booleans.IsPressDualPressure IsPressDualPressure { get { return LookupProperty(PropertyType.BOOLEAN_IS_PRESS_DUAL_PRESSURE) as Model.Property.Booleans.IsPressDualPressure; } }
        public Model.Property.Booleans.MuteOnPowerUp MuteOnPowerUp { get { return LookupProperty(PropertyType.BOOLEAN_MUTE_ON_POWER_UP) as Model.Property.Booleans.MuteOnPowerUp; } }
        public Model.Property.Booleans.ProfinetEnabled ProfinetEnabled { get { return LookupProperty(PropertyType.BOOLEAN_PROFINET_ENABLED) as Model.Property.Booleans.ProfinetEnabled; } }
        public Model.Property.Booleans.EthercatEnabled EthercatEnabled { get { return LookupProperty(PropertyType.BOOLEAN_ETHERCAT_ENABLED) as Model.Property.Booleans.EthercatEnabled; } }

        //Input Nodes
        public InputNodePressControlTOS InputNodePressControlTOS { get { return LookupProperty(PropertyType.NODE_INPUT_PRESS_CONTROL_TOS) as InputNodePressControlTOS; } }
        public InputNodePressControlBOS InputNodePressControlBOS { get { return LookupProperty(PropertyType.NODE_INPUT_PRESS_CONTROL_BOS) as InputNodePressControlBOS; } }

        /// <summary>
        /// Same pattern as the other node accessors: an absent type or a mismatched class gives
        /// null.
        /// </summary>
        public InputNodePressControlMode InputNodePressControlMode { get { return LookupProperty(PropertyType.NODE_INPUT_PRESS_CONTROL_MODE) as InputNodePressControlMode; } }

        public InputNodeModeRun InputNodeModeRun { get { return LookupProperty(PropertyType.NODE_INPUT_MODE_RUN) as InputNodeModeRun; } }
        public InputNodeModeInchUp InputNodeModeInchUp { get { return LookupProperty(PropertyType.NODE_INPUT_MODE_INCH_UP) as InputNodeModeInchUp; } }
        public InputNodeModeInchDown InputNodeModeInchDown { get { return LookupProperty(PropertyType.NODE_INPUT_MODE_INCH_DOWN) as InputNodeModeInchDown; } }

        public InputNodePressControlInputs InputNodePressControlInputs { get { return LookupProperty(PropertyType.NODE_INPUT_PRESS_CONTROL_INPUTS) as InputNodePressControlInputs; } }
        public InputNodePressControlPIP InputNodePressControlPIP { get { return LookupProperty(PropertyType.NODE_INPUT_PRESS_CONTROL_PIP) as InputNodePressControlPIP; } }
        public InputNodePressControlSQS InputNodePressControlSQS { get { return LookupProperty(PropertyType.NODE_INPUT_PRESS_CONTROL_SQS) as InputNodePressControlSQS; } }
        public InputNodePressControlMutableSafety InputNodePressControlMutableSafety { get { return LookupProperty(PropertyType.NODE_INPUT_PRESS_CONTROL_MUTSAFETY) as InputNodePressControlMutableSafety; } }
        public InputNodePressControlFootPedal InputNodePressControlFootPedal { get { return LookupProperty(PropertyType.NODE_INPUT_PRESS_CONTROL_FOOTPEDAL) as InputNodePressControlFootPedal; } }
        public InputNodePressControlPressure InputNodePressControlPressure { get { return LookupProperty(PropertyType.NODE_INPUT_PRESS_CONTROL_PRESSURE) as InputNodePressControlPressure; } }
        public InputNodePressControlMuteSensor InputNodePressControlMuteSensor { get { return LookupProperty(PropertyType.NODE_INPUT_PRESS_CONTROL_MUTE_SENSOR) as InputNodePressControlMuteSensor; } }


        // Dates.
        public CreationDate CreationDate { get { return LookupProperty(PropertyType.CREATION_DATE) as CreationDate; } }
        /// <summary>
        /// Dates are separate property types, so a set can hold a CreationDate without a
        /// ProjectDate or the other way round.
        /// </summary>
        public ProjectDate ProjectDate { get { return LookupProperty(PropertyType.PROJECT_DATE) as ProjectDate; } }

        // Selections.
        public Model.Property.Selections.Module Module { get { return LookupProperty(PropertyType.SELECTION_MODULE) as Model.Property.Selections.Module; } }
        public Model.Property.Selections.ResetOptions ResetOptions { get { return LookupProperty(PropertyType.SELECTION_RESET_OPTIONS) as Model.Property.Selections.ResetOptions; } }
        /// <summary>
        /// The accessor name adds "Selector" to the class name; the lookup key is
        /// SELECTION_LINK_TO_SAFETY_OUTPUT.
        /// </summary>
        public Model.Property.Selections.LinkToSafetyOutput LinkToSafetyOutputSelector { get { return LookupProperty(PropertyType.SELECTION_LINK_TO_SAFETY_OUTPUT) as Model.Property.Selections.LinkToSafetyOutput; } }
        public Model.Property.Selections.SafetyOutput SafetyOutputSelector { get { return LookupProperty(PropertyType.SELECTION_SAFETY_OUTPUT) as Model.Property.Selections.SafetyOutput; } }
        public Model.Property.Selections.Input InputSelector { get { return LookupProperty(PropertyType.SELECTION_INPUT) as Model.Property.Selections.Input; } }
        public Model.Property.Selections.BypassBlock BypassBlockSelector { get { return LookupProperty(PropertyType.SELECTION_BYPASS_BLOCK) as Model.Property.Selections.BypassBlock; } }
        public Model.Property.Selections.ManualResetInput ManualResetInputSelector { get { return LookupProperty(PropertyType.SELECTION_MANUAL_RESET_INPUT) as Model.Property.Selections.ManualResetInput; } }
        public Model.Property.Selections.MutingBlock MutingBlockSelector { get { return LookupProperty(PropertyType.SELECTION_MUTING_BLOCK) as Model.Property.Selections.MutingBlock; } }
        public Model.Property.Selections.FunctionBlock FunctionBlockSelector { get { return LookupProperty(PropertyType.SELECTION_FUNCTION_BLOCK) as Model.Property.Selections.FunctionBlock; } }
        public Model.Property.Selections.PressFunctionBlock PressFunctionBlockSelector { get { return LookupProperty(PropertyType.SELECTION_PRESS_FUNCTION_BLOCK) as Model.Property.Selections.PressFunctionBlock; } }

        // Enumeratons.
        public Model.Property.Enumerations.BypassOverrideMode BypassOverrideMode { get { return LookupProperty(PropertyType.ENUMERATION_BYPASS_OVERRIDE_MODE) as Model.Property.Enumerations.BypassOverrideMode; } }
        public Model.Property.Enumerations.MutingMode MutingMode { get { return LookupProperty(PropertyType.ENUMERATION_MUTING_MODE) as Model.Property.Enumerations.MutingMode; } }
        /// <summary>
        /// Keyed by ISD_CHANNEL rather than an ENUMERATION_ key, although it sits among the
        /// enumeration accessors.
        /// </summary>
        public ISDChannel ISDChannel { get { return LookupProperty(PropertyType.ISD_CHANNEL) as ISDChannel; } }
        public Model.Property.Enumerations.IsdSensorType IsdSensorType { get { return LookupProperty(PropertyType.ENUMERATION_ISDSENSORTYPE) as Model.Property.Enumerations.IsdSensorType; } }



        public Model.Property.Enumerations.OutputControl OutputControl { get { return LookupProperty(PropertyType.ENUMERATION_OUTPUT_CONTROL) as Model.Property.Enumerations.OutputControl; } }
        /// <summary>
        /// Looked up with SAFETY_OUTPUT_DELAY rather than an ENUMERATION_ key, and returned as
        /// SafetyOutputDelay under the accessor name OutputDelay.
        /// </summary>
        public Model.Property.Enumerations.SafetyOutputDelay OutputDelay { get { return LookupProperty(PropertyType.SAFETY_OUTPUT_DELAY) as Model.Property.Enumerations.SafetyOutputDelay; } }
        public Model.Property.Enumerations.PowerUpMode PowerUpMode { get { return LookupProperty(PropertyType.ENUMERATION_POWER_UP_MODE) as Model.Property.Enumerations.PowerUpMode; } }
        public Model.Property.Enumerations.SignalConvention SignalConvention { get { return LookupProperty(PropertyType.ENUMERATION_SIGNAL_CONVENTION) as Model.Property.Enumerations.SignalConvention; } }
        public Model.Property.Enumerations.FlashingRate FlashingRate { get { return LookupProperty(PropertyType.ENUMERATION_FLASHING_RATE) as Model.Property.Enumerations.FlashingRate; } }
        public Model.Property.Enumerations.InputClass InputClass { get { return LookupProperty(PropertyType.ENUMERATION_INPUT_CLASS) as Model.Property.Enumerations.InputClass; } }
        public Model.Property.Enumerations.OneShotMode OneShotMode { get { return LookupProperty(PropertyType.ENUMERATION_ONESHOT_MODE) as Model.Property.Enumerations.OneShotMode; } }
        public Model.Property.EthernetSettings EthernetSettings { get { return LookupProperty(PropertyType.ETHERNET_SETTINGS) as Model.Property.EthernetSettings; } }
        public Model.Property.ModbusSettings ModbusSettings { get { return LookupProperty(PropertyType.MODBUS_SETTINGS) as Model.Property.ModbusSettings; } }
        /// <summary>
        /// Returns the stored settings object, so setting its properties changes this set and
        /// raises that object's own PropertyChanged. No event is raised by the Owner.
        /// </summary>
        public Model.Property.EIPPCCCSettings EIPPCCCSettings { get { return LookupProperty(PropertyType.EIP_PCCC_SETTINGS) as Model.Property.EIPPCCCSettings; } }
        public Model.Property.Enumerations.Simultaneity Simultaneity { get { return LookupProperty(PropertyType.ENUMERATION_SIMULTANEITY) as Model.Property.Enumerations.Simultaneity; } }



        // Time limits.
        public Model.Property.TimeLimits.DebounceClosedOpen DebounceTimeClosedOpen { get { return LookupProperty(PropertyType.TIME_LIMIT_DEBOUNCE_CLOSED_OPEN) as Model.Property.TimeLimits.DebounceClosedOpen; } }
        /// <summary>
        /// Each direction of debounce is a separate property type with its own key.
        /// </summary>
        public Model.Property.TimeLimits.DebounceOpenClosed DebounceTimeOpenClosed { get { return LookupProperty(PropertyType.TIME_LIMIT_DEBOUNCE_OPEN_CLOSED) as Model.Property.TimeLimits.DebounceOpenClosed; } }

        // Locations
        public Model.Property.Locations.Master MasterLocation { get { return LookupProperty(PropertyType.LOCATION_MASTER) as Model.Property.Locations.Master; } }
        public Model.Property.Locations.References ReferenceLocations { get { return LookupProperty(PropertyType.LOCATION_REFERENCES) as Model.Property.Locations.References; } }

        // Virtual status selectors.
        public Model.Property.Selections.VirtualStatusOutputNumber VirtualStatusOutputNumber { get { return LookupProperty(PropertyType.SELECTION_VIRTUAL_STATUS_OUTPUT_NUMBER) as Model.Property.Selections.VirtualStatusOutputNumber; } }
        /// <summary>
        /// The bit-index selectors are independent entries; having one does not imply the other is
        /// present.
        /// </summary>
        public Model.Property.Selections.VirtualInputBitIndex VirtualInputBitIndex { get { return LookupProperty(PropertyType.SELECTION_VIRTUAL_INPUT_BITINDEX) as Model.Property.Selections.VirtualInputBitIndex; } }
        public Model.Property.Selections.VirtualResetBitIndex VirtualResetBitIndex { get { return LookupProperty(PropertyType.SELECTION_VIRTUAL_RESET_BITINDEX) as Model.Property.Selections.VirtualResetBitIndex; } }

        // Network Location Selectors
        public Model.Property.Selections.ProfinetLocation ProfinetLocation { get { return LookupProperty(PropertyType.SELECTION_PROFINET_LOCATION) as Model.Property.Selections.ProfinetLocation; } }
        public Model.Property.Selections.EthercatLocation EthercatLocation { get { return LookupProperty(PropertyType.SELECTION_ETHERCAT_LOCATION) as Model.Property.Selections.EthercatLocation; } }

        // IO LED Colors for Press Control Circuits.
        public PressControlColorConfig PressControlColorConfig { get { return LookupProperty(PropertyType.PRESS_CONTROL_COLOR_CONFIG) as PressControlColorConfig; } }

        // Closed loop Outputs.
        public ClosedLoopOutputs ClosedLoopOutputs { get { return LookupProperty(PropertyType.CLOSED_LOOP_OUTPUTS) as ClosedLoopOutputs; } }

        /// <summary>
        /// Only the list is new on each call; the node objects in it are the stored ones, so
        /// modifying a node changes this set. The order is whatever the dictionary yields; nothing
        /// here sorts it.
        /// </summary>
        public List<InputNode> InputNodes
        {
            get
            {
                return _InputNodes.Values.ToList(); // We return a copy, just to prevent outside code from breaking things.
            }
        }

        /// <summary>
        /// Same as InputNodes: the list is fresh, but the output node objects in it are shared with
        /// this set.
        /// </summary>
        public List<OutputNode> OutputNodes
        {
            get
            {
                return _OutputNodes.Values.ToList(); // We return a copy, just to prevent outside code from breaking things.
            }
        }

        /// <summary>
        /// Returns null unless a BOOLEAN_IS24VOLTAGEMODEL property of this class was added.
        /// </summary>
        public Model.Property.Booleans.Is24VoltageModel Is24VoltageModel { get { return LookupProperty(PropertyType.BOOLEAN_IS24VOLTAGEMODEL) as Model.Property.Booleans.Is24VoltageModel; } }

        // Voltage ranges.
        public VoltageRange VoltageRange { get { return LookupProperty(PropertyType.VOLTAGE_RANGE) as VoltageRange; } }

        /// <summary>
        /// Compares only which property types are present, never their values. Example: two sets
        /// each holding Name and Note match even if the texts differ. A set holding Name and Author
        /// against one holding Name and Note has an equal count but fails the key check.
        /// </summary>
        public bool DoesDefinitionMatch(Owner Other)
        {
            if (Other == null)
            {
                return false;
            }
            else if (_Properties.Count != Other._Properties.Count)
            {
                return false;
            }
            else
            {
                // Every property type held here must also be held by 'Other'.
                foreach (PropertyType Key in _Properties.Keys)
                {
                    if (!Other._Properties.ContainsKey(Key))
                    {
                        return false;
                    }
                }

                // If we made it this far,  we're all set.
                return true;
            }
        }

        /// <summary>
        /// The result gets copies of the properties, each passed through AddProperty. This rebuilds
        /// the node indexes and points each copy's Owner at the new set; the originals keep their
        /// own Owner.
        /// </summary>
        public Owner CreateCopy()
        {
            Owner Result = new Owner();

            // The parent is not copied: the original and the copy refer to the same element.
            Result.Parent = _Parent;

            foreach (Base OriginalProperty in _Properties.Values)
            {
                // Each property class decides through its own CreateCopy which values carry over.
                Base NewProperty = OriginalProperty.CreateCopy();
                Result.AddProperty(NewProperty);
            }

            return Result;
        }
              
        /// <summary>
        /// Counts every stored property; nodes are not counted a second time for the side indexes.
        /// </summary>
        public int Count
        {
            get { return _Properties.Count; }
        }

        /// <summary>
        /// Enumerates the live dictionary values. Calling AddProperty or ResetPropertyList during
        /// the loop makes the enumerator throw InvalidOperationException on its next step.
        /// </summary>
        public IEnumerator<Base> GetEnumerator()
        {
            return _Properties.Values.GetEnumerator();
        }

        /// <summary>
        /// The non-generic form used by IEnumerable callers returns the same live enumeration.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _Properties.Values.GetEnumerator();
        }        
    }
}
