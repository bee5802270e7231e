/*
 * Defines the XS4SSO output module and the descriptor that builds it. A single static
 * XS4soDescriptor holds the family's shared tables: the terminal layout, the element kinds the
 * module accepts, and an empty property set. Every module is created through the descriptor's
 * CreateModule. When the caller asks for it, the module constructor then adds four solid-state
 * safety outputs, each wired to an A/B terminal pair from that layout, and records whether any
 * further element can fit. The terminal IDs the constructor looks up must match the names the
 * descriptor's static constructor gives the solid-state terminals.
 */
namespace CALVAVO.Model
{
    using System.Collections.Generic;

    using CALVAVO.Device;

    public class ModuleXS4so : OutputModule
    {
        /// <summary>
        /// The default outputs below depend on this.Terminals resolving the IDs SO1a through SO4b,
        /// which are the names XS4soDescriptor gives its eight solid-state terminals.
        /// </summary>
        public ModuleXS4so(ModuleDescriptor descriptor,
                           int slotNumber,
                           Model.Property.Owner initialProperties,
                           bool autoCreateSafetyOutputs)
            : base(ModuleType.XS4SSO,
                   descriptor,
                   slotNumber,
                   initialProperties)
        {
            // With the flag off, the constructor adds no safety outputs. With it on, it adds
            // exactly four, named SO1AB to SO4AB, and each one joins the A and B terminals of one
            // channel into that channel's AB circuit.
            if (autoCreateSafetyOutputs)
            {
                // Create default safety output 1AB
                {
                    // Starts from CreateCopy of the family property set shared by all solid-state
                    // outputs, then sets the name, owning module and circuit on that result rather
                    // than on the shared set.
                    var properties = SolidStateSafetyOutput.FamilyProperties.CreateCopy();
                    var terminals = new List<Terminals.Terminal>();

                    properties.Name.Value = "SO1AB";
                    properties.Module.Value = this;

                    // Attach those terminals
                    terminals.Add(this.Terminals.LookupTerminalByID("SO1a"));
                    // SO1a and SO1b both sit in the upper terminal block; the list puts a before
                    // b, the same order used for every pair.
                    terminals.Add(this.Terminals.LookupTerminalByID("SO1b"));
                    // The circuit and its terminal list are set in one call, so
                    // SolidStateOutput1AB is stored together with the two terminals it uses.
                    properties.Circuit.SetValue(CircuitDefinition.SolidStateOutput1AB, terminals);

                    // The output is built against the shared solid-state descriptor and appended
                    // to this module's safety output list; this module is passed as parent as well
                    // as being set in the Module property.
                    this._SafetyOutputs.Add(new SolidStateSafetyOutput(
                        SolidStateSafetyOutput._FamilyDescriptor,
                        this,
                        properties));
                }

                // Create default safety output 2AB
                {
                    // Second pair, same steps: SO2a and SO2b, also in the upper block, form
                    // circuit SolidStateOutput2AB.
                    var properties = SolidStateSafetyOutput.FamilyProperties.CreateCopy();
                    var terminals = new List<Terminals.Terminal>();

                    properties.Name.Value = "SO2AB";
                    properties.Module.Value = this;

                    // Attach those terminals
                    terminals.Add(this.Terminals.LookupTerminalByID("SO2a"));
                    terminals.Add(this.Terminals.LookupTerminalByID("SO2b"));
                    properties.Circuit.SetValue(CircuitDefinition.SolidStateOutput2AB, terminals);

                    this._SafetyOutputs.Add(new SolidStateSafetyOutput(
                        SolidStateSafetyOutput._FamilyDescriptor,
                        this,
                        properties));
                }

                // Create default safety output 3AB
                {
                    // Third pair: SO3a and SO3b sit in the lower block and form circuit
                    // SolidStateOutput3AB.
                    var properties = SolidStateSafetyOutput.FamilyProperties.CreateCopy();
                    var terminals = new List<Terminals.Terminal>();

                    properties.Name.Value = "SO3AB";
                    properties.Module.Value = this;

                    // Attach those terminals
                    terminals.Add(this.Terminals.LookupTerminalByID("SO3a"));
                    terminals.Add(this.Terminals.LookupTerminalByID("SO3b"));
                    properties.Circuit.SetValue(CircuitDefinition.SolidStateOutput3AB, terminals);

                    this._SafetyOutputs.Add(new SolidStateSafetyOutput(
                        SolidStateSafetyOutput._FamilyDescriptor,
                        this,
                        properties));
                }

                // Create default safety output 4AB
                {
                    // Fourth pair: SO4a and SO4b, lower block, form circuit SolidStateOutput4AB.
                    var properties = SolidStateSafetyOutput.FamilyProperties.CreateCopy();
                    var terminals = new List<Terminals.Terminal>();

                    properties.Name.Value = "SO4AB";
                    properties.Module.Value = this;

                    // Attach those terminals
                    terminals.Add(this.Terminals.LookupTerminalByID("SO4a"));
                    terminals.Add(this.Terminals.LookupTerminalByID("SO4b"));
                    properties.Circuit.SetValue(CircuitDefinition.SolidStateOutput4AB, terminals);

                    this._SafetyOutputs.Add(new SolidStateSafetyOutput(
                        SolidStateSafetyOutput._FamilyDescriptor,
                        this,
                        properties));
                }
            }

            // Evaluated after any default outputs are added, so IsFull takes them into account;
            // when the flag is off, it is computed before this constructor has added anything.
            this.IsFull = !this.WillAnyElementFit();
        }

        /// <summary>
        /// One shared descriptor instance for the family; first use of it runs XS4soDescriptor's
        /// static constructor, which builds the tables that the instance constructor passes to the
        /// base.
        /// </summary>
        public static readonly XS4soDescriptor FamilyDescriptor = new XS4soDescriptor();

        /// <summary>
        /// Describes the family's fixed terminal layout, accepted element kinds and default
        /// properties, and acts as the factory that creates modules.
        /// </summary>
        public class XS4soDescriptor : OutputModuleDescriptor
        {
            /// <summary>
            /// These tables are static, so every XS4soDescriptor instance, and every module built
            /// from one, works with the same block, terminal, element and property objects.
            /// </summary>
            private static readonly Model.Terminals.Block _FamilyUpperTerminals;
            private static readonly Model.Terminals.Block _FamilyLowerTerminals;
            private static readonly Model.Terminals.Owner _FamilyTerminals;
            private static readonly List<ElementDescriptor> _FamilyElementDescriptors;
            private static readonly Model.Property.Owner _FamilyProperties;

            /// <summary>
            /// Builds the tables once: fills the two terminal blocks, registers them with one owner
            /// (upper first, then lower), then lists the accepted element descriptors.
            /// </summary>
            static XS4soDescriptor()
            {
                // The upper block receives positions with first index 0 or 1 and second index 0 to
                // 3; the lower block only ever receives first index 0.
                _FamilyUpperTerminals = new Terminals.Block(2, 4);
                _FamilyLowerTerminals = new Terminals.Block(1, 4);
                _FamilyTerminals = new Model.Terminals.Owner();
                _FamilyElementDescriptors = new List<ElementDescriptor>();
                _FamilyProperties = new Model.Property.Owner();

                // The number given to each terminal runs from 0 to 11 across both blocks: SO1a to
                // SO2b get 0 to 3, SO3a to SO4b in the lower block get 4 to 7, and the power and
                // ground terminals get 8 to 11.
                _FamilyUpperTerminals.DefineTerminal(0, 0, new Terminals.SolidStateOutput1A("SO1a", 0));
                _FamilyUpperTerminals.DefineTerminal(0, 1, new Terminals.SolidStateOutput1B("SO1b", 1));
                _FamilyUpperTerminals.DefineTerminal(0, 2, new Terminals.SolidStateOutput2A("SO2a", 2));
                _FamilyUpperTerminals.DefineTerminal(0, 3, new Terminals.SolidStateOutput2B("SO2b", 3));

                // The power and ground IDs repeat (24V twice, 0V twice); only the solid-state IDs
                // that the module constructor looks up are unique.
                _FamilyUpperTerminals.DefineTerminal(1, 0, new Terminals.Power("24V", 8));
                _FamilyUpperTerminals.DefineTerminal(1, 1, new Terminals.Power("24V", 9));

                _FamilyUpperTerminals.DefineTerminal(1, 2, new Terminals.Ground("0V", 10));
                _FamilyUpperTerminals.DefineTerminal(1, 3, new Terminals.Ground("0V", 11));

                _FamilyLowerTerminals.DefineTerminal(0, 0, new Terminals.SolidStateOutput3A("SO3a", 4));
                _FamilyLowerTerminals.DefineTerminal(0, 1, new Terminals.SolidStateOutput3B("SO3b", 5));
                _FamilyLowerTerminals.DefineTerminal(0, 2, new Terminals.SolidStateOutput4A("SO4a", 6));
                _FamilyLowerTerminals.DefineTerminal(0, 3, new Terminals.SolidStateOutput4B("SO4b", 7));

                _FamilyTerminals.AddTerminalBlock(_FamilyUpperTerminals);
                _FamilyTerminals.AddTerminalBlock(_FamilyLowerTerminals);

                // Seventeen status output kinds are accepted, the same list the XS8SI input module
                // registers.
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
                _FamilyElementDescriptors.Add(Model.StatusOutputs.TrackFunctionBlock.FamilyDescriptor);
                _FamilyElementDescriptors.Add(Model.StatusOutputs.TrackPressFunctionBlock.FamilyDescriptor);
                // The only safety output kind this module accepts is the solid-state output, the
                // same descriptor the constructor uses for its default outputs.
                _FamilyElementDescriptors.Add(SolidStateSafetyOutput._FamilyDescriptor);
            }

            /// <summary>
            /// Hands the static tables to the base by reference; this constructor makes no
            /// per-instance copy.
            /// </summary>
            public XS4soDescriptor()
                : base(ModuleType.XS4SSO,
                       _FamilyElementDescriptors,
                       _FamilyTerminals,
                       _FamilyProperties) { }

            /// <summary>
            /// Builds the module from the descriptor argument rather than from this instance, and
            /// forwards the flag that decides whether the four default outputs are created.
            /// </summary>
            public override Module CreateModule(ModuleDescriptor descriptor,
                                                int slotNumber,
                                                Model.Property.Owner initialProperties,
                                                bool autoCreateSafetyOutputs)
            {
                return new ModuleXS4so(descriptor,
                                       slotNumber,
                                       initialProperties,
                                       autoCreateSafetyOutputs);
            }
        }
    }
}
