/*
 * Defines the solid-state safety output element, its descriptor, and a helper that pairs its A and
 * B terminals. The static constructor builds the twelve allowed circuits, three per output
 * channel, along with the default property set. The XS4SSO module copies that set for the four
 * default outputs it can create, and Descriptor.CreateElement builds any further ones.
 * LookupOtherTerminal maps one solid-state terminal type to its partner in the same channel.
 */
using System;
using System.Collections.Generic;

using CALVAVO.Device;

namespace CALVAVO.Model
{
    using Model;
    using Property;
    using Terminals;
    using Element;

    public class SolidStateSafetyOutput : SafetyOutput
    {
        private static readonly List<CircuitDefinition> _FamilyCircuits;
        private static readonly CircuitGroup _FamilyCircuitGroup;
        private static readonly Model.Property.Owner _FamilyProperties;

        /// <summary>
        /// Same ordering rule as the relay output: the circuit group and property owner exist
        /// before new Descriptor() reads them, and are filled afterwards.
        /// </summary>
        static SolidStateSafetyOutput()
        {
            _FamilyCircuits = new List<CircuitDefinition>();
            _FamilyCircuitGroup = new CircuitGroup(_FamilyCircuits);
            _FamilyProperties = new Model.Property.Owner();
            _FamilyDescriptor = new Descriptor();

            // Each channel offers its combined AB circuit plus A alone and B alone; channels 1 to
            // 4 give twelve circuits.
            _FamilyCircuits.Add(CircuitDefinition.SolidStateOutput1AB);
            _FamilyCircuits.Add(CircuitDefinition.SolidStateOutput1A);
            _FamilyCircuits.Add(CircuitDefinition.SolidStateOutput1B);

            _FamilyCircuits.Add(CircuitDefinition.SolidStateOutput2AB);
            _FamilyCircuits.Add(CircuitDefinition.SolidStateOutput2A);
            _FamilyCircuits.Add(CircuitDefinition.SolidStateOutput2B);

            _FamilyCircuits.Add(CircuitDefinition.SolidStateOutput3AB);
            _FamilyCircuits.Add(CircuitDefinition.SolidStateOutput3A);
            _FamilyCircuits.Add(CircuitDefinition.SolidStateOutput3B);

            _FamilyCircuits.Add(CircuitDefinition.SolidStateOutput4AB);
            _FamilyCircuits.Add(CircuitDefinition.SolidStateOutput4A);
            _FamilyCircuits.Add(CircuitDefinition.SolidStateOutput4B);

            // The name starts from "SO", with bounds of 1 and the maximum element name length; the
            // XS4SSO module sets its default outputs' names to SO1AB through SO4AB.
            _FamilyProperties.AddProperty(new Property.TextStrings.Name("SO", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            _FamilyProperties.AddProperty(new Property.Selections.Module());
            // SolidStateOutput1AB is the default circuit.
            _FamilyProperties.AddProperty(new Property.Circuit(_FamilyCircuitGroup, CircuitDefinition.SolidStateOutput1AB));

            // The delay and input node settings repeat the relay output's values: 100 ms and 5
            // minutes, type NONE, and a further 100 ms.
            _FamilyProperties.AddProperty(
                new Property.Enumerations.SafetyOutputDelay(TimeSpan.FromMilliseconds(100),
                                                   TimeSpan.FromMinutes(5),
                                                   DelayType.NONE,
                                                   TimeSpan.FromMilliseconds(100)));

            _FamilyProperties.AddProperty(new Property.Selections.LinkToSafetyOutput());
            _FamilyProperties.AddProperty(new Property.Enumerations.PowerUpMode());

            // Node limits: 0 to 1 for every node except AVM, which takes 0 to 3.
            _FamilyProperties.AddProperty(new Property.InputNodePrimary(0, 1, false, false));
            _FamilyProperties.AddProperty(new Property.InputNodeEDM(0, 1));
            _FamilyProperties.AddProperty(new Property.InputNodeAVM(0, 3));
            _FamilyProperties.AddProperty(new Property.InputNodeResetEnable(0, 1, true));
            _FamilyProperties.AddProperty(new Property.InputNodeCancelDelay(0, 1));
            _FamilyProperties.AddProperty(new Property.InputNodeLatchReset(0, 1, true));
            _FamilyProperties.AddProperty(new Property.InputNodeFaultReset(0, 1));

            _FamilyProperties.AddProperty(new Property.OutputNodePrimary(0, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));

            _FamilyProperties.AddProperty(new Property.Locations.Master());
            _FamilyProperties.AddProperty(new Property.Locations.References());
        }

        /// <summary>
        /// Returns the shared owner itself; ModuleXS4so takes CreateCopy of it before setting
        /// values.
        /// </summary>
        public static Model.Property.Owner FamilyProperties { get { return _FamilyProperties; } }

        public static readonly Descriptor _FamilyDescriptor;

        /// <summary>
        /// Only descriptor.ElementType reaches the base.
        /// </summary>
        public SolidStateSafetyOutput(Descriptor descriptor,
                                      Module parentModule,
                                      Model.Property.Owner initialProperties) :
            base(descriptor.ElementType,
                 parentModule,
                 initialProperties) { }

        /// <summary>
        /// Returns the other half of an A/B channel: A gives B and B gives A of the same number, so
        /// 3B yields 3A. Any other terminal type throws a plain Exception.
        /// </summary>
        public static TerminalType LookupOtherTerminal(TerminalType firstTerminalType)
        {
            switch (firstTerminalType)
            {
                case TerminalType.SOLID_STATE_OUTPUT_1A:
                    return TerminalType.SOLID_STATE_OUTPUT_1B;

                case TerminalType.SOLID_STATE_OUTPUT_1B:
                    return TerminalType.SOLID_STATE_OUTPUT_1A;

                case TerminalType.SOLID_STATE_OUTPUT_2A:
                    return TerminalType.SOLID_STATE_OUTPUT_2B;

                case TerminalType.SOLID_STATE_OUTPUT_2B:
                    return TerminalType.SOLID_STATE_OUTPUT_2A;

                case TerminalType.SOLID_STATE_OUTPUT_3A:
                    return TerminalType.SOLID_STATE_OUTPUT_3B;

                case TerminalType.SOLID_STATE_OUTPUT_3B:
                    return TerminalType.SOLID_STATE_OUTPUT_3A;

                case TerminalType.SOLID_STATE_OUTPUT_4A:
                    return TerminalType.SOLID_STATE_OUTPUT_4B;

                case TerminalType.SOLID_STATE_OUTPUT_4B:
                    return TerminalType.SOLID_STATE_OUTPUT_4A;

                // Reached for every type outside the eight solid-state A/B terminals.
                default:
                    throw new Exception("Internal error determine joinable safety output");
            }
        }

        public class Descriptor : PhysicalElementDescriptor
        {
            public Descriptor() :
                base(CategoryType.SAFETY_OUTPUT,
                    ElementType.SAFETY_OUTPUT_SOLID_STATE,
                    _FamilyCircuitGroup,
                    _FamilyProperties)
            { }

            /// <summary>
            /// Creates a solid-state output tied to this descriptor, with the given parent and
            /// properties.
            /// </summary>
            public override IPhysicalElement CreateElement(Module ParentModule,
                                                           Model.Property.Owner InitialProperties)
            {
                return new SolidStateSafetyOutput(this,
                                                  ParentModule,
                                                  InitialProperties);
            }
        }
    }
}
