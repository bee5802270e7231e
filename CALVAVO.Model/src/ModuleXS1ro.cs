/*
 * Models an output module holding one relay safety output, and describes that module family so it
 * can be instantiated. The nested descriptor's static constructor lays out six relay terminals in
 * a shared block and registers the relay output descriptor as the only element kind allowed.
 * CreateModule then builds a module through the constructor. When asked, the constructor builds
 * the relay output itself and binds its six terminals to circuit pins in order. It finally sets
 * IsFull from whether any element can still fit.
 */
using System;
using System.Collections.Generic;
using CALVAVO.Device;
using CALVAVO.Model.Terminals;

namespace CALVAVO.Model
{
    public class ModuleXS1ro : OutputModule
    {
        public ModuleXS1ro(ModuleDescriptor descriptor, int slotNumber, Property.Owner initialProperties, bool autoCreateSafetyOutputs)
            : base(ModuleType.XS1RSO, descriptor, slotNumber, initialProperties)
        {
            // When false, this constructor adds no safety output, and IsFull is still computed
            // below.
            if (autoCreateSafetyOutputs)
            {
                Property.Owner properties = null;
                List<Terminal> terminals = null;
                RelaySafetyOutput output = null;

                //Create the Relay Output Object
                properties = RelaySafetyOutput.FamilyProperties.CreateCopy();
                terminals = new List<Terminal>();

                // The family properties are copied first, so setting the name and owner module
                // here leaves the shared family set untouched.
                properties.Name.Value = "RSO1";
                properties.Module.Value = this;
                // The loop below pairs the circuit's i-th terminal with its i-th pin, so the order
                // of these IDs decides which pin each terminal is bound to.
                terminals.Add(Terminals.LookupTerminalByID("13"));
                terminals.Add(Terminals.LookupTerminalByID("14"));
                terminals.Add(Terminals.LookupTerminalByID("23"));
                terminals.Add(Terminals.LookupTerminalByID("24"));
                terminals.Add(Terminals.LookupTerminalByID("31"));
                terminals.Add(Terminals.LookupTerminalByID("32"));

                //Automatically assign application interface defined circuit
                properties.Circuit.SetValue(CircuitDefinition.RelayOutput1, terminals);

                output = new RelaySafetyOutput(RelaySafetyOutput._FamilyDescriptor, this, properties);

                // CircuitPins is indexed by terminal position, so the relay circuit needs at least
                // as many pins as terminals here.
                for (int i = 0; i < properties.Circuit.TerminalsValue.Count; i++)
                    output.TerminalUser.AddUsedTerminal(properties.Circuit.TerminalsValue[i], properties.Circuit.CircuitValue.CircuitPins[i]);

                _SafetyOutputs.Add(output);
            }

            //Ensure results
            IsFull = (!WillAnyElementFit());
        }

        /// <summary>
        /// Describes and enables instantiation of a relay safety output module
        /// </summary>
        public class XS1roDescriptor : OutputModuleDescriptor
        {
            /// <summary>
            /// Runs once before the descriptor type is first used, filling the static tables that
            /// every instance hands to the base constructor. The six terminals get the numbers 0 to
            /// 5 in the order listed.
            /// </summary>
            static XS1roDescriptor()
            {
                _FamilyUpperTerminals.DefineTerminal(0, 0, new RelayOutputNO13("13", 0));
                _FamilyUpperTerminals.DefineTerminal(0, 1, new RelayOutputNO14("14", 1));
                _FamilyUpperTerminals.DefineTerminal(0, 2, new RelayOutputNO23("23", 2));
                _FamilyUpperTerminals.DefineTerminal(0, 3, new RelayOutputNO24("24", 3));
                _FamilyUpperTerminals.DefineTerminal(1, 0, new RelayOutputNC31("31", 4));
                _FamilyUpperTerminals.DefineTerminal(1, 2, new RelayOutputNC32("32", 5));

                //Configure the Family Terminal Set
                _FamilyTerminals.AddTerminalBlock(_FamilyUpperTerminals);

                //Define the ElementDescriptors that can legally exist within this module. In this case there is only one.
                _FamilyElementDescriptors.Add(RelaySafetyOutput._FamilyDescriptor);
            }

            public XS1roDescriptor()
                : base(ModuleType.XS1RSO, _FamilyElementDescriptors, _FamilyTerminals, _FamilyProperties)
            {
            }

            /// <summary>
            /// Passes through the given descriptor rather than this instance, and autoCreateOutputs
            /// becomes the constructor's autoCreateSafetyOutputs flag.
            /// </summary>
            public override Module CreateModule(ModuleDescriptor descriptor, int slotNumber, Property.Owner initialProperties, bool autoCreateOutputs)
            {
                return new ModuleXS1ro(descriptor, slotNumber, initialProperties, autoCreateOutputs);
            }

            /// <summary>
            /// Static and shared by every instance of this descriptor, so all modules of this kind
            /// see the same terminal layout and element list.
            /// </summary>
            private static readonly Block _FamilyUpperTerminals = new Block(2, 4);
            private static readonly Owner _FamilyTerminals = new Owner();
            private static readonly List<ElementDescriptor> _FamilyElementDescriptors = new List<ElementDescriptor>();
            private static readonly Property.Owner _FamilyProperties = new Property.Owner();
        }

        /// <summary>
        /// Building this instance first runs the nested type's static initializers and static
        /// constructor, so the family tables are filled before its base constructor receives them.
        /// </summary>
        public static readonly XS1roDescriptor FamilyDescriptor = new XS1roDescriptor();
    }
}
