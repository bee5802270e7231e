using System.Collections.Generic;
using CALVAVO.Device;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.StatusOutputs;
using CALVAVO.Model.Terminals;

namespace CALVAVO.Model
{
    //===========================================================================================================
    // I M P L E M E N T A T I O N
    //===========================================================================================================
    #region Implementation
    /// <summary>Represents a XS2so module which contains 2 safety-rated solid state isolating switches. (used for the tester only)</summary>
    public class ModuleXS2so : OutputModule
    {
        #region Fields
        /// <summary>A copy of the XS2SO descriptor</summary>
        public static readonly XS2soDescriptor FamilyDescriptor = new XS2soDescriptor();
        #endregion

        #region Constructor
        /// <summary>
        /// CONSTRUCTS a new XS2so module.
        /// </summary>
        /// <param name="descriptor">The module descriptor</param>
        /// <param name="slotNumber">The slot number</param>
        /// <param name="initialProperties">The initial properties of the module</param>
        /// <param name="autoCreateSafetyOutputs">A flag indicating whether safety outputs should be automatically created</param>
        public ModuleXS2so(ModuleDescriptor descriptor, int slotNumber, CALVAVO.Model.Property.Owner initialProperties, bool autoCreateSafetyOutputs) : base(ModuleType.XS2SSO, descriptor, slotNumber, initialProperties)
        {
            // These locals are reused for both outputs, and the second block reassigns each one
            // before using it, so nothing from the first output carries into the second.
            Property.Owner safetyOutputProperties = null;
            List<CALVAVO.Model.Terminals.Terminal> terminals = null;
            SolidStateSafetyOutput safetyOutput = null;

            // If the safety outputs need to be automatically created
            if (autoCreateSafetyOutputs)
            {
                // Create element properties for the first solid state safety output (contactor 1).
                // The name is set explicitly to match the silkscreened name on the hardware.
                safetyOutputProperties = SolidStateSafetyOutput.FamilyProperties.CreateCopy();
                // A fresh list is built for each output, so the second output's terminals never go
                // into the list already passed to the first output's circuit.
                terminals = new List<CALVAVO.Model.Terminals.Terminal>();
                safetyOutputProperties.Name.Value = "SO1AB";
                // The owning module is set on the properties before the output is constructed from
                // them.
                safetyOutputProperties.Module.Value = this;
                // These IDs must match exactly the IDs given to the upper terminals in
                // XS2soDescriptor. The "a" terminal is added before the "b" terminal, and the
                // circuit receives them in that order.
                terminals.Add(Terminals.LookupTerminalByID("SO1a"));
                terminals.Add(Terminals.LookupTerminalByID("SO1b"));
                // Circuit 1AB is paired only with the SO1 terminals. The second block repeats the
                // pattern with SO2a, SO2b and SolidStateOutput2AB, and mixing the pairs would wire
                // a circuit to the other output's terminals.
                safetyOutputProperties.Circuit.SetValue(CircuitDefinition.SolidStateOutput1AB, terminals);
                // XS2soDescriptor lists this same descriptor among the allowed elements, so the
                // auto-created outputs are of an allowed type.
                safetyOutput = new SolidStateSafetyOutput(SolidStateSafetyOutput._FamilyDescriptor, this, safetyOutputProperties);
                _SafetyOutputs.Add(safetyOutput);

                // Create element properties for the second solid state safety output (contactor 2).
                // The name is set explicitly to match the silkscreened name on the hardware.
                safetyOutputProperties = SolidStateSafetyOutput.FamilyProperties.CreateCopy();
                terminals = new List<CALVAVO.Model.Terminals.Terminal>();
                safetyOutputProperties.Name.Value = "SO2AB";
                safetyOutputProperties.Module.Value = this;
                terminals.Add(Terminals.LookupTerminalByID("SO2a"));
                terminals.Add(Terminals.LookupTerminalByID("SO2b"));
                safetyOutputProperties.Circuit.SetValue(CircuitDefinition.SolidStateOutput2AB, terminals);
                safetyOutput = new SolidStateSafetyOutput(SolidStateSafetyOutput._FamilyDescriptor, this, safetyOutputProperties);
                _SafetyOutputs.Add(safetyOutput);
            }

            // This runs after the optional auto-creation, so the result counts the two outputs
            // just added. It also runs when autoCreateSafetyOutputs is false, so IsFull is set on
            // every construction.
            IsFull = !WillAnyElementFit();
        }
        #endregion

        #region XS2soDescriptor Class

        /// <summary>XS2so module descriptor</summary>
        public class XS2soDescriptor : OutputModuleDescriptor
        {
            #region Family Data

            /// <summary>
            /// Defines the physical terminals of the <see cref="ModuleXS2so">XS2so</see> module.
            /// </summary>
            private static readonly CALVAVO.Model.Terminals.Block _FamilyUpperTerminals;

            /// <summary>
            /// Defines all of the terminals of the <see cref="ModuleXS2so">XS2so</see> module.
            /// </summary>
            private static readonly CALVAVO.Model.Terminals.Owner _FamilyTerminals;

            /// <summary>
            /// Defines the list of allowed elements for every <see cref="ModuleXS2so">XS2so</see> module.
            /// </summary>
            private static readonly List<ElementDescriptor> _FamilyElementDescriptors;

            /// <summary>Defines elements that cannot have their properties changed by the user</summary>
            private static readonly CALVAVO.Model.Property.Owner _FamilyProperties;

            /// <summary>
            /// Constructs a new instance of the <see cref="XS2soDescriptor"/> class.
            /// </summary>
            static XS2soDescriptor()
            {
                // Terminals are placed by (row, column). Row 0 holds the four solid-state output
                // terminals, and row 1 holds the two supply terminals followed by the two ground
                // terminals.
                _FamilyUpperTerminals = new CALVAVO.Model.Terminals.Block(2, 4); // 2 rows by 4 columns.
                _FamilyTerminals = new CALVAVO.Model.Terminals.Owner();
                _FamilyElementDescriptors = new List<ElementDescriptor>();
                _FamilyProperties = new CALVAVO.Model.Property.Owner();

				// Define all of the upper terminals
				_FamilyUpperTerminals.DefineTerminal(0, 0, new CALVAVO.Model.Terminals.SolidStateOutput1A("SO1a", 0));
                // The numeric argument equals row * 4 + column. For example, "SO2a" at (0, 2) gets
                // 2, and the second "0V" at (1, 3) gets 1 * 4 + 3 = 7. Keep this rule when adding
                // or moving a terminal.
                _FamilyUpperTerminals.DefineTerminal(0, 1, new CALVAVO.Model.Terminals.SolidStateOutput1B("SO1b", 1));
                _FamilyUpperTerminals.DefineTerminal(0, 2, new CALVAVO.Model.Terminals.SolidStateOutput2A("SO2a", 2));
                _FamilyUpperTerminals.DefineTerminal(0, 3, new CALVAVO.Model.Terminals.SolidStateOutput2B("SO2b", 3));
                // "24V" and "0V" each appear twice, so these IDs do not single out one terminal.
                // The module constructor looks up only the SO IDs by ID.
                _FamilyUpperTerminals.DefineTerminal(1, 0, new CALVAVO.Model.Terminals.Power("24V", 4));
                _FamilyUpperTerminals.DefineTerminal(1, 1, new CALVAVO.Model.Terminals.Power("24V", 5));
                _FamilyUpperTerminals.DefineTerminal(1, 2, new CALVAVO.Model.Terminals.Ground("0V", 6));
                _FamilyUpperTerminals.DefineTerminal(1, 3, new CALVAVO.Model.Terminals.Ground("0V", 7));

                // Define all of the terminals
                _FamilyTerminals.AddTerminalBlock(_FamilyUpperTerminals);

                // Allow only the following elements to be added
                _FamilyElementDescriptors.Add(Bypass.FamilyDescriptor);
                _FamilyElementDescriptors.Add(Mute.FamilyDescriptor);
                _FamilyElementDescriptors.Add(Model.StatusOutputs.OutputDelayInProgress.FamilyDescriptor);
                _FamilyElementDescriptors.Add(TrackInput.FamilyDescriptor);
                _FamilyElementDescriptors.Add(TrackInputFault.FamilyDescriptor);
                _FamilyElementDescriptors.Add(TrackInputFaultAll.FamilyDescriptor);
                _FamilyElementDescriptors.Add(TrackInputGroup1.FamilyDescriptor);
                _FamilyElementDescriptors.Add(TrackInputGroup2.FamilyDescriptor);
                _FamilyElementDescriptors.Add(TrackInputGroup3.FamilyDescriptor);
                _FamilyElementDescriptors.Add(TrackOutput.FamilyDescriptor);
                _FamilyElementDescriptors.Add(TrackOutputFault.FamilyDescriptor);
                _FamilyElementDescriptors.Add(TrackOutputFaultAll.FamilyDescriptor);
                _FamilyElementDescriptors.Add(TrackOutputLogicalState.FamilyDescriptor);
                _FamilyElementDescriptors.Add(WaitingForManualReset.FamilyDescriptor);
                _FamilyElementDescriptors.Add(SystemLockout.FamilyDescriptor);
                _FamilyElementDescriptors.Add(TrackFunctionBlock.FamilyDescriptor);
                _FamilyElementDescriptors.Add(TrackPressFunctionBlock.FamilyDescriptor);
                // The module constructor uses this descriptor for its two auto-created outputs.
                // Removing it from this list leaves those outputs outside the allowed element
                // types.
                _FamilyElementDescriptors.Add(SolidStateSafetyOutput._FamilyDescriptor);
            }

            #endregion

            #region Constructor

            /// <summary>
            /// Constructs a XS2so descriptor.
            /// </summary>
            public XS2soDescriptor() : base(ModuleType.XS2SSO, _FamilyElementDescriptors, _FamilyTerminals, _FamilyProperties)
            {
                // No operation
            }

            #endregion

            #region Member Functions

            /// <summary>
            /// A factory method used to construct an XS2so module.
            /// </summary>
            /// <param name="descriptor">The XS2so module descriptor</param>
            /// <param name="slotNumber">The slot number</param>
            /// <param name="initialProperties">The initial properties</param>
            /// <param name="autoCreateSafetyOutputs">Whether to auto-create the corresponding safety outputs</param>
            /// <returns>The new XS2so module</returns>
            public override CALVAVO.Model.Module CreateModule(ModuleDescriptor descriptor, int slotNumber, CALVAVO.Model.Property.Owner initialProperties, bool autoCreateSafetyOutputs)
            {
                // The descriptor argument is passed through as given rather than this instance, so
                // the caller decides which ModuleDescriptor the new module receives.
                return new ModuleXS2so(descriptor, slotNumber, initialProperties, autoCreateSafetyOutputs);
            }

            #endregion
        }

        #endregion
    }
    #endregion
}
