/*
 * Defines the relay safety output element and its descriptor. A static constructor builds, once,
 * the family's four allowed relay circuits and a default property set. The shared Descriptor
 * instance hands both to its base, and its CreateElement builds elements from them. The property
 * set matches the solid-state safety output's except for the name text, the circuit group and the
 * default circuit.
 */
using System;
using System.Collections.Generic;

namespace CALVAVO.Model
{
    using Model;
    using Property;
    using Terminals;
    using Element;

    public class RelaySafetyOutput : SafetyOutput
    {
        private static readonly List<CircuitDefinition> _FamilyCircuits;
        private static readonly CircuitGroup _FamilyCircuitGroup;
        private static readonly Model.Property.Owner _FamilyProperties;

        /// <summary>
        /// Order matters: the circuit list, circuit group and property owner are created before new
        /// Descriptor(), because the Descriptor constructor reads _FamilyCircuitGroup and
        /// _FamilyProperties. The circuits and properties are added to those same objects
        /// afterwards.
        /// </summary>
        static RelaySafetyOutput()
        {
            _FamilyCircuits = new List<CircuitDefinition>();
            _FamilyCircuitGroup = new CircuitGroup(_FamilyCircuits);
            _FamilyProperties = new Model.Property.Owner();
            _FamilyDescriptor = new Descriptor();

            // Two relay circuits, each also in an SC10 variant, four in all.
            _FamilyCircuits.Add(CircuitDefinition.RelayOutput1);
            _FamilyCircuits.Add(CircuitDefinition.RelayOutput2);
            _FamilyCircuits.Add(CircuitDefinition.RelayOutput1_SC10);
            _FamilyCircuits.Add(CircuitDefinition.RelayOutput2_SC10);

            // The name property starts from "RO", with bounds of 1 and the maximum element name
            // length.
            _FamilyProperties.AddProperty(new Property.TextStrings.Name("RO", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            _FamilyProperties.AddProperty(new Property.Selections.Module());
            // RelayOutput1 is the default circuit, chosen from the four-entry group.
            _FamilyProperties.AddProperty(new Property.Circuit(_FamilyCircuitGroup, CircuitDefinition.RelayOutput1));

            // The delay is configured with 100 ms and 5 minutes, type NONE, and a further 100 ms.
            _FamilyProperties.AddProperty(
                new Property.Enumerations.SafetyOutputDelay(TimeSpan.FromMilliseconds(100),
                                                   TimeSpan.FromMinutes(5),
                                                   DelayType.NONE,
                                                   TimeSpan.FromMilliseconds(100)));

            _FamilyProperties.AddProperty(new Property.Selections.LinkToSafetyOutput());
            _FamilyProperties.AddProperty(new Property.Enumerations.PowerUpMode());


            // Input node connection limits: 0 to 1 for every node except AVM, which takes 0 to 3.
            _FamilyProperties.AddProperty(new Property.InputNodePrimary(0, 1, false, false));
            _FamilyProperties.AddProperty(new Property.InputNodeEDM(0, 1));
            _FamilyProperties.AddProperty(new Property.InputNodeAVM(0, 3));
            _FamilyProperties.AddProperty(new Property.InputNodeResetEnable(0, 1, true));
            _FamilyProperties.AddProperty(new Property.InputNodeCancelDelay(0, 1));
            _FamilyProperties.AddProperty(new Property.InputNodeLatchReset(0, 1, true));
            _FamilyProperties.AddProperty(new Property.InputNodeFaultReset(0, 1));

            // The primary output node allows up to MAXIMUM_OUTPUT_NODE_CONNECTIONS connections.
            _FamilyProperties.AddProperty(new Model.Property.OutputNodePrimary(0, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));

            _FamilyProperties.AddProperty(new Property.Locations.Master());
            _FamilyProperties.AddProperty(new Property.Locations.References());
        }

        /// <summary>
        /// Returns the shared family property owner itself; callers that change values should work
        /// on a copy.
        /// </summary>
        public static Model.Property.Owner FamilyProperties { get { return _FamilyProperties; } }


        public static readonly Descriptor _FamilyDescriptor;

        /// <summary>
        /// Only the element type is taken from the descriptor; the descriptor object itself is not
        /// passed to the base.
        /// </summary>
        public RelaySafetyOutput(Descriptor descriptor,
                                 Module parentModule,
                                 Model.Property.Owner initialProperties) :
            base(descriptor.ElementType, 
                 parentModule,
                 initialProperties) { }

        public class Descriptor : PhysicalElementDescriptor
        {
            public Descriptor() :
                base (CategoryType.SAFETY_OUTPUT,
                      ElementType.SAFETY_OUTPUT_RELAY,
                      _FamilyCircuitGroup,
                      _FamilyProperties) { }

            /// <summary>
            /// Creates a relay output tied to this descriptor, with the given parent and
            /// properties.
            /// </summary>
            public override IPhysicalElement CreateElement(Module ParentModule,
                                                           Model.Property.Owner InitialProperties)
            {
                return new RelaySafetyOutput(this, ParentModule, InitialProperties);
            }
        }        
    }


}
