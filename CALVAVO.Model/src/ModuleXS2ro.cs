/*
 * Defines the model of a module holding relay safety outputs. The nested descriptor builds one
 * static terminal layout in its static constructor: two 2×4 blocks holding twelve terminals,
 * registered with a shared terminals owner, plus a list with the relay safety output element
 * descriptor. Every descriptor instance passes those shared statics to its base, and CreateModule
 * builds the module. The module constructor can add two relay safety outputs, each over six
 * terminals looked up by ID and bound pin by pin to its circuit, and then sets IsFull.
 */
using System.Collections.Generic;
using CALVAVO.Device;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Terminals;
using Block = CALVAVO.Model.Terminals.Block;

namespace CALVAVO.Model
{
    /// <summary>
    /// The model type for a XS2.RO output module.  Its element is a relay safety output.
    /// </summary>
    /// <remarks>
    /// Class comprises both ModuleXS2ro object and XS2roDescriptor
    /// FamilyDescriptor links the model module properties and terminals information to the
    /// underlying element information (RelaySafetyOutput).
    /// </remarks>
    public class ModuleXS2ro : OutputModule
    {
        new public class XS2roDescriptor : OutputModuleDescriptor
        {
            //Initialize the terminal blocks here to house the relay output terminals:
            //  block 1: 13, 14, 23, 24, 31, 32
            //  block 2: 61, 62, 43, 44, 53, 54
            private static readonly Terminals.Block _FamilyUpperTerminals = new Block(2, 4);
            /// <summary>
            /// Each block has 2×4 = 8 positions but only six are defined, so two positions per
            /// block stay empty.
            /// </summary>
            private static readonly Terminals.Block _FamilyLowerTerminals = new Block(2, 4);
            //Initialize the terminals owner here which will own the terminal blocks
            private static readonly Terminals.Owner _FamilyTerminals = new Terminals.Owner();
            //Initialize the element descriptors here for the family.
            private static readonly List<ElementDescriptor> _FamilyElementDescriptors = new List<ElementDescriptor>();
            //Initialize the module properties owner here (no additional properties at present).
            private static readonly Property.Owner _FamilyProperties = new Property.Owner();

            /// <summary>
            /// Runs once, before the first descriptor is created, so the shared lists and blocks
            /// are filled before the instance constructor hands them to the base.
            /// </summary>
            static XS2roDescriptor()
            {
                ///////////////////////
                ///1st terminal block//
                ///////////////////////
                _FamilyUpperTerminals.DefineTerminal(0, 0, new Terminals.RelayOutputNO13("13", 0));
                _FamilyUpperTerminals.DefineTerminal(0, 1, new Terminals.RelayOutputNO14("14", 1));
                _FamilyUpperTerminals.DefineTerminal(0, 2, new Terminals.RelayOutputNO23("23", 2));
                _FamilyUpperTerminals.DefineTerminal(0, 3, new Terminals.RelayOutputNO24("24", 3));
                // In row 1 only columns 0 and 2 are used, leaving columns 1 and 3 of the upper
                // block empty.
                _FamilyUpperTerminals.DefineTerminal(1, 0, new Terminals.RelayOutputNC31("31", 4));
                _FamilyUpperTerminals.DefineTerminal(1, 2, new Terminals.RelayOutputNC32("32", 5));

                ///////////////////////
                ///2nd terminal block//
                ///////////////////////
                _FamilyLowerTerminals.DefineTerminal(0, 0, new Terminals.RelayOutputNC61("61", 6));
                // The last constructor argument continues from the upper block, running from 6 to
                // 11 here after 0 to 5 there.
                _FamilyLowerTerminals.DefineTerminal(0, 2, new Terminals.RelayOutputNC62("62", 7));
                _FamilyLowerTerminals.DefineTerminal(1, 0, new Terminals.RelayOutputNO43("43", 8));
                _FamilyLowerTerminals.DefineTerminal(1, 1, new Terminals.RelayOutputNO44("44", 9));
                _FamilyLowerTerminals.DefineTerminal(1, 2, new Terminals.RelayOutputNO53("53", 10));
                _FamilyLowerTerminals.DefineTerminal(1, 3, new Terminals.RelayOutputNO54("54", 11));

                //Now tell the terminals owner what the module declared
                _FamilyTerminals.AddTerminalBlock(_FamilyUpperTerminals);
                // Both blocks must be defined before they are added to the owner, because the
                // module constructor later looks terminals up by ID through it.
                _FamilyTerminals.AddTerminalBlock(_FamilyLowerTerminals);

                //XS2RO module contains RELAY safety outputs
                _FamilyElementDescriptors.Add(RelaySafetyOutput._FamilyDescriptor);
            }

            /// <summary>
            /// All instances share the same static element list, terminals owner and properties
            /// owner.
            /// </summary>
            public XS2roDescriptor() : base(ModuleType.XS2RSO, _FamilyElementDescriptors,
                                                _FamilyTerminals, _FamilyProperties)
            {
                /* nothing else to do */
            }

            public override Module CreateModule(ModuleDescriptor descriptor, int slotNumber,
                                                Property.Owner initialProperties, bool autoCreateSafetyOutputs)
            {
                // autoCreateSafetyOutputs is passed through, so the caller decides whether the two
                // default outputs are built.
                return new ModuleXS2ro(descriptor, slotNumber, initialProperties, autoCreateSafetyOutputs);
            }
        }

        public static readonly XS2roDescriptor FamilyDescriptor = new XS2roDescriptor();

        public ModuleXS2ro(ModuleDescriptor descriptor, int slotNumber, Property.Owner initialProperties,
                               bool autoCreateSafetyOutputs)
            : base(ModuleType.XS2RSO, descriptor, slotNumber, initialProperties)
        {
            // When false, the module starts with no safety outputs and only IsFull is computed.
            if (autoCreateSafetyOutputs) {
                Property.Owner elementProperties = null;
                List<Terminals.Terminal> usedTerminals = null;
                RelaySafetyOutput RSO = null;

                // The properties come from CreateCopy and the terminal list is new, so nothing
                // built here is shared with the second output.
                elementProperties = RelaySafetyOutput.FamilyProperties.CreateCopy();
                usedTerminals = new List<Terminals.Terminal>();
                elementProperties.Name.Value = "RSO1";
                elementProperties.Module.Value = this;
                // These IDs must match those defined in the static constructor. Their order
                // matters because the loop below pairs terminals with circuit pins by index.
                usedTerminals.Add(Terminals.LookupTerminalByID("13"));
                usedTerminals.Add(Terminals.LookupTerminalByID("14"));
                usedTerminals.Add(Terminals.LookupTerminalByID("23"));
                usedTerminals.Add(Terminals.LookupTerminalByID("24"));
                usedTerminals.Add(Terminals.LookupTerminalByID("31"));
                usedTerminals.Add(Terminals.LookupTerminalByID("32"));
                // The terminals are attached to the circuit before the element is created, so the
                // element is built from complete properties.
                elementProperties.Circuit.SetValue(CircuitDefinition.RelayOutput1, usedTerminals);
                RSO = new RelaySafetyOutput(RelaySafetyOutput._FamilyDescriptor, this, elementProperties);
                // Pairs the i-th terminal stored in the circuit property with the i-th pin of its
                // circuit. For example, with the order above, index 0 pairs "13" with the first
                // pin.
                for (int i = 0; i < elementProperties.Circuit.TerminalsValue.Count; ++i) {
                    RSO.TerminalUser.AddUsedTerminal(elementProperties.Circuit.TerminalsValue[i],
                                                     elementProperties.Circuit.CircuitValue.CircuitPins[i]);
                }
                // Only after its terminals are registered is the output added to the module's
                // list.
                _SafetyOutputs.Add(RSO);

                elementProperties = RelaySafetyOutput.FamilyProperties.CreateCopy();
                usedTerminals = new List<Terminals.Terminal>();
                elementProperties.Name.Value = "RSO2";
                elementProperties.Module.Value = this;
                // The second output uses the lower block, but in a different order from its
                // layout: 43–54 first, then 61 and 62.
                usedTerminals.Add(Terminals.LookupTerminalByID("43"));
                usedTerminals.Add(Terminals.LookupTerminalByID("44"));
                usedTerminals.Add(Terminals.LookupTerminalByID("53"));
                usedTerminals.Add(Terminals.LookupTerminalByID("54"));
                usedTerminals.Add(Terminals.LookupTerminalByID("61"));
                usedTerminals.Add(Terminals.LookupTerminalByID("62"));
                elementProperties.Circuit.SetValue(CircuitDefinition.RelayOutput2, usedTerminals);
                RSO = new RelaySafetyOutput(RelaySafetyOutput._FamilyDescriptor, this, elementProperties);
                for (int i = 0; i < elementProperties.Circuit.TerminalsValue.Count; ++i) {
                    RSO.TerminalUser.AddUsedTerminal(elementProperties.Circuit.TerminalsValue[i],
                                                     elementProperties.Circuit.CircuitValue.CircuitPins[i]);
                }
                _SafetyOutputs.Add(RSO);
            }
            // Computed after any auto-created outputs are added, so it reflects whether another
            // element still fits once those outputs take their terminals.
            IsFull = !WillAnyElementFit();
        }
    }
}
