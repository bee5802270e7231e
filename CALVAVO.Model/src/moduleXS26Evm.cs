/*
 * Models one SC26SI_EVM controller module and its fixed description. A nested descriptor uses a
 * static constructor to build, once, the terminal layout, the list of element kinds the module
 * accepts and its family properties. Every descriptor instance passes those same static objects to
 * its base. CreateModule builds a ModuleXS26Evm, whose constructor can optionally add two
 * solid-state safety outputs bound to terminal pairs from that layout. The constructor then works
 * out whether any further element can still be placed.
 */
using System.Collections.Generic;
using CALVAVO.Device;
using CALVAVO.Model.SafetyInput;
using CALVAVO.Model.StatusOutputs;
using CALVAVO.Model.Terminals;
using Input = CALVAVO.Model.Terminals.Input;

namespace CALVAVO.Model
{
    /// <summary>
    /// Module instance for the SC26SI_EVM type; its terminals and accepted elements come from the
    /// descriptor passed in, normally FamilyDescriptor.
    /// </summary>
    public class ModuleXS26Evm : BaseModule
    {
        /// <summary>
        /// When autoCreateSafetyOutputs is false, no outputs are added, but IsFull is still
        /// computed from the module as built by the base constructor.
        /// </summary>
        public ModuleXS26Evm(ModuleDescriptor descriptor, int slotNumber, Property.Owner initialProperties, bool autoCreateSafetyOutputs) : base(ModuleType.SC26SI_EVM, descriptor, slotNumber, initialProperties)
        {
            if (autoCreateSafetyOutputs)
            {
                // These locals are reassigned for each output, so the two regions below do not
                // share property or terminal objects beyond what CreateCopy returns.
                Property.Owner SSSOProps = null;
                List<Terminal> SSSOTerminals = null;
                SolidStateSafetyOutput createdSSSO = null;

                #region create SO1AB

                // Starts each output from the solid-state safety output family properties, then
                // gives it its own name and owning module.
                SSSOProps = SolidStateSafetyOutput.FamilyProperties.CreateCopy();
                // A fresh list per output keeps SO1AB's terminal list separate from SO2AB's.
                SSSOTerminals = new List<Terminal>();

                SSSOProps.Name.Value = "SO1AB";
                SSSOProps.Module.Value = this;

                // These IDs must match the SolidStateOutput terminals the static constructor
                // defines in the lower block at positions (1,4) and (1,5).
                SSSOTerminals.Add(Terminals.LookupTerminalByID("SO1a"));
                SSSOTerminals.Add(Terminals.LookupTerminalByID("SO1b"));

                // Binds the circuit definition to the two terminals, with the "a" terminal first
                // and the "b" terminal second.
                SSSOProps.Circuit.SetValue(CircuitDefinition.SolidStateOutput1AB, SSSOTerminals);

                createdSSSO = new SolidStateSafetyOutput(SolidStateSafetyOutput._FamilyDescriptor, this, SSSOProps);

                // _SafetyOutputs belongs to the base class, so the output is tracked there like
                // any other safety output.
                _SafetyOutputs.Add(createdSSSO);

                #endregion

                #region create SO2AB

                SSSOProps = SolidStateSafetyOutput.FamilyProperties.CreateCopy();
                SSSOTerminals = new List<Terminal>();

                SSSOProps.Name.Value = "SO2AB";
                SSSOProps.Module.Value = this;

                // Uses the second pair, defined at lower-block positions (1,6) and (1,7).
                SSSOTerminals.Add(Terminals.LookupTerminalByID("SO2a"));
                SSSOTerminals.Add(Terminals.LookupTerminalByID("SO2b"));

                SSSOProps.Circuit.SetValue(CircuitDefinition.SolidStateOutput2AB, SSSOTerminals);

                createdSSSO = new SolidStateSafetyOutput(SolidStateSafetyOutput._FamilyDescriptor, this, SSSOProps);

                _SafetyOutputs.Add(createdSSSO);

                #endregion
            }
            // Runs after the optional outputs are added, so the terminals they occupy count when
            // deciding whether another element fits.
            IsFull = !WillAnyElementFit();
        }

        /// <summary>
        /// Same value the constructor hands to the base class.
        /// </summary>
        public override ModuleType ModuleType => ModuleType.SC26SI_EVM;

        /// <summary>
        /// Creating this instance first runs the nested class's static constructor, so the shared
        /// lists and blocks are filled before the base descriptor receives them.
        /// </summary>
        public static readonly ModuleDescriptor FamilyDescriptor = new XS26evmDescriptor();

        /// <summary>
        /// Describes the module family: terminal blocks, allowed element descriptors and
        /// family-level properties, plus the factory used to build modules.
        /// </summary>
        public class XS26evmDescriptor : BaseModuleDescriptor
        {
            /// <summary>
            /// Each block is filled below at first index 0–1 and second index 0–7, giving 16
            /// terminals per block and 32 in all.
            /// </summary>
            private static readonly Terminals.Block _FamilyUpperTerminals = new Terminals.Block(2, 8);
            private static readonly Terminals.Block _FamilyLowerTerminals = new Terminals.Block(2, 8);

            /// <summary>
            /// Static, so every XS26evmDescriptor instance shares these terminals, element
            /// descriptors and properties.
            /// </summary>
            private static readonly Terminals.Owner _FamilyTerminals = new Terminals.Owner();
            private static readonly List<ElementDescriptor> _FamilyElementDescriptors = new List<ElementDescriptor>();
            private static readonly Property.Owner _FamilyProperties = new Property.Owner();

            /// <summary>
            /// Runs once, before the first instance is created or any static member is used.
            /// </summary>
            static XS26evmDescriptor()
            {
                // Across both blocks, the second argument takes each value from 0 to 31 exactly
                // once.
                _FamilyUpperTerminals.DefineTerminal(0, 0, new Input("IN1", 8));
                _FamilyUpperTerminals.DefineTerminal(0, 1, new Input("IN2", 9));
                _FamilyUpperTerminals.DefineTerminal(0, 2, new Input("IN3", 10));
                _FamilyUpperTerminals.DefineTerminal(0, 3, new Input("IN4", 11));

                // Two terminals in this row are AnalogInput rather than Input.
                _FamilyUpperTerminals.DefineTerminal(0, 4, new AnalogInput("IN5", 12));
                _FamilyUpperTerminals.DefineTerminal(0, 5, new AnalogInput("IN6", 13));
                _FamilyUpperTerminals.DefineTerminal(0, 6, new Power("24V", 30));
                _FamilyUpperTerminals.DefineTerminal(0, 7, new Ground("0V", 31));

                _FamilyUpperTerminals.DefineTerminal(1, 0, new Input("IN7", 14));
                _FamilyUpperTerminals.DefineTerminal(1, 1, new Input("IN8", 15));
                _FamilyUpperTerminals.DefineTerminal(1, 2, new Input("IN9", 16));
                _FamilyUpperTerminals.DefineTerminal(1, 3, new Input("IN10", 17));

                // IO1–IO8 are Convertible terminals; all eight use the same third argument, 2.
                _FamilyUpperTerminals.DefineTerminal(1, 4, new Convertible("IO1", 0, 2));
                _FamilyUpperTerminals.DefineTerminal(1, 5, new Convertible("IO2", 1, 2));
                _FamilyUpperTerminals.DefineTerminal(1, 6, new Convertible("IO3", 2, 2));
                _FamilyUpperTerminals.DefineTerminal(1, 7, new Convertible("IO4", 3, 2));


                _FamilyLowerTerminals.DefineTerminal(0, 0, new Input("IN11", 18));
                _FamilyLowerTerminals.DefineTerminal(0, 1, new Input("IN12", 19));
                _FamilyLowerTerminals.DefineTerminal(0, 2, new Input("IN13", 20));
                _FamilyLowerTerminals.DefineTerminal(0, 3, new Input("IN14", 21));

                _FamilyLowerTerminals.DefineTerminal(0, 4, new Convertible("IO5", 4, 2));
                _FamilyLowerTerminals.DefineTerminal(0, 5, new Convertible("IO6", 5, 2));
                _FamilyLowerTerminals.DefineTerminal(0, 6, new Convertible("IO7", 6, 2));
                _FamilyLowerTerminals.DefineTerminal(0, 7, new Convertible("IO8", 7, 2));

                _FamilyLowerTerminals.DefineTerminal(1, 0, new Input("IN15", 22));
                _FamilyLowerTerminals.DefineTerminal(1, 1, new Input("IN16", 23));
                _FamilyLowerTerminals.DefineTerminal(1, 2, new Input("IN17", 24));
                _FamilyLowerTerminals.DefineTerminal(1, 3, new Input("IN18", 25));

                // The four solid-state output terminals looked up by ID in the module constructor.
                _FamilyLowerTerminals.DefineTerminal(1, 4, new SolidStateOutput1A("SO1a", 26));
                _FamilyLowerTerminals.DefineTerminal(1, 5, new SolidStateOutput1B("SO1b", 27));
                _FamilyLowerTerminals.DefineTerminal(1, 6, new SolidStateOutput2A("SO2a", 28));
                _FamilyLowerTerminals.DefineTerminal(1, 7, new SolidStateOutput2B("SO2b", 29));

                // The upper block is added before the lower block.
                _FamilyTerminals.AddTerminalBlock(_FamilyUpperTerminals);
                _FamilyTerminals.AddTerminalBlock(_FamilyLowerTerminals);


                // Element kinds a module of this family can hold: safety inputs first, then
                // non-safety inputs, then status outputs, and last the solid-state safety output.
                _FamilyElementDescriptors.Add(EmergencyStop.FamilyDescriptor);
                _FamilyElementDescriptors.Add(BusMonitor.FamilyDescriptor);
                _FamilyElementDescriptors.Add(GateSwitch.FamilyDescriptor);
                _FamilyElementDescriptors.Add(OpticalSensor.FamilyDescriptor);
                _FamilyElementDescriptors.Add(TwoHandControl.FamilyDescriptor);
                _FamilyElementDescriptors.Add(SafetyMat.FamilyDescriptor);
                _FamilyElementDescriptors.Add(ProtectiveStop.FamilyDescriptor);
                _FamilyElementDescriptors.Add(ExternalDeviceMonitoring.FamilyDescriptor);
                _FamilyElementDescriptors.Add(RopePull.FamilyDescriptor);
                _FamilyElementDescriptors.Add(EnablingDevice.FamilyDescriptor);
                _FamilyElementDescriptors.Add(MutingSensorPair.FamilyDescriptor);
                _FamilyElementDescriptors.Add(BypassSwitch.FamilyDescriptor);
                _FamilyElementDescriptors.Add(AdjustableValveMonitor.FamilyDescriptor);


                _FamilyElementDescriptors.Add(NonSafetyInput.ManualReset.FamilyDescriptor);
                _FamilyElementDescriptors.Add(NonSafetyInput.OnOff.FamilyDescriptor);
                _FamilyElementDescriptors.Add(NonSafetyInput.MuteEnable.FamilyDescriptor);
                _FamilyElementDescriptors.Add(NonSafetyInput.CancelOffDelay.FamilyDescriptor);

                _FamilyElementDescriptors.Add(Model.StatusOutputs.Bypass.FamilyDescriptor);
                _FamilyElementDescriptors.Add(Model.StatusOutputs.Mute.FamilyDescriptor);
                _FamilyElementDescriptors.Add(Model.StatusOutputs.OutputDelayInProgress.FamilyDescriptor);
                _FamilyElementDescriptors.Add(Model.StatusOutputs.TrackInput.FamilyDescriptor);
                _FamilyElementDescriptors.Add(Model.StatusOutputs.TrackInputFault.FamilyDescriptor);
                _FamilyElementDescriptors.Add(Model.StatusOutputs.TrackInputFaultAll.FamilyDescriptor);
                _FamilyElementDescriptors.Add(Model.StatusOutputs.TrackInputGroup1.FamilyDescriptor);
                _FamilyElementDescriptors.Add(Model.StatusOutputs.TrackInputGroup2.FamilyDescriptor);
                _FamilyElementDescriptors.Add(Model.StatusOutputs.TrackInputGroup3.FamilyDescriptor);
                _FamilyElementDescriptors.Add(Model.StatusOutputs.TrackOutput.FamilyDescriptor);
                _FamilyElementDescriptors.Add(Model.StatusOutputs.TrackOutputFault.FamilyDescriptor);
                _FamilyElementDescriptors.Add(Model.StatusOutputs.TrackOutputFaultAll.FamilyDescriptor);
                _FamilyElementDescriptors.Add(Model.StatusOutputs.TrackOutputLogicalState.FamilyDescriptor);
                _FamilyElementDescriptors.Add(Model.StatusOutputs.WaitingForManualReset.FamilyDescriptor);
                _FamilyElementDescriptors.Add(Model.StatusOutputs.SystemLockout.FamilyDescriptor);


                // The same descriptor the module constructor passes when it auto-creates SO1AB and
                // SO2AB.
                _FamilyElementDescriptors.Add(SolidStateSafetyOutput._FamilyDescriptor);

                // Five boolean properties are added. Only three get a value here; HasEthernet and
                // HasAnalogInput keep whatever value their property classes start with.
                _FamilyProperties.AddProperty(new Property.Booleans.HasDisplay());
                _FamilyProperties.AddProperty(new Property.Booleans.HasEthernet());
                _FamilyProperties.AddProperty(new Property.Booleans.IsExpandable());
                _FamilyProperties.AddProperty(new Property.Booleans.HasAnalogInput());
                _FamilyProperties.AddProperty(new Property.Booleans.HasIsd());

                _FamilyProperties.HasDisplay.Value = false;
                _FamilyProperties.IsExpandable.Value = false;
                _FamilyProperties.HasIsd.Value = false;
            }


            /// <summary>
            /// Hands the static collections to the base, so the base receives the filled lists
            /// rather than copies made at this point.
            /// </summary>
            public XS26evmDescriptor() : base(ModuleType.SC26SI_EVM
                    , _FamilyElementDescriptors
                    , _FamilyTerminals
                    , _FamilyProperties)
            {

            }

            /// <summary>
            /// Factory used through the descriptor. It forwards every argument unchanged, including
            /// the flag that controls whether the two safety outputs are auto-created.
            /// </summary>
            public override Module CreateModule(ModuleDescriptor descriptor, int slotNumber, Property.Owner initialProperties, bool autoCreateSafetyOutputs)
            {
                return new ModuleXS26Evm(descriptor, slotNumber, initialProperties, autoCreateSafetyOutputs);
            }
        }
    }
}
