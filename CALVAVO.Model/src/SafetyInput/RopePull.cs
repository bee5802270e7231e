/*
 * Describes the rope pull safety input family: the circuits it may use, the properties each new
 * element starts with, and a descriptor that creates elements. Static field initializers run in
 * textual order before the static constructor body. As a result, the circuit group and the
 * descriptor are constructed while the circuit list and the property owner are still empty, and
 * the static constructor fills both afterwards. Elements are created through the descriptor's
 * CreateElement.
 */
using System.Collections.Generic;

using log4net;

using CALVAVO.Device;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;

namespace CALVAVO.Model.SafetyInput
{
    public class RopePull : Element.SafetyInput
    {
        /// <summary>
        /// All rope pull elements share this list. The static constructor fills it, and it is the
        /// list that _FamilyCircuitGroup was built from.
        /// </summary>
        private static readonly List<CircuitDefinition> _FamilyCircuits = new List<CircuitDefinition>();
        private static readonly CircuitGroup _FamilyCircuitGroup = new CircuitGroup(_FamilyCircuits);
        private static readonly Property.Owner _FamilyProperties = new Property.Owner();

        /// <summary>
        /// This field must stay after the fields it reads, because a static initializer that ran
        /// earlier would pass null for the circuit group and the properties.
        /// </summary>
        public static readonly Descriptor FamilyDescriptor = new Descriptor();

        /// <summary>
        /// The new modifier hides an inherited member named Descriptor, so code typed as the base
        /// class does not see this nested type under that name.
        /// </summary>
        public new class Descriptor : PhysicalElementDescriptor
        {
            public Descriptor ()
                : base(CategoryType.SAFETY_INPUT, ElementType.SAFETY_INPUT_ROPE_PULL, _FamilyCircuitGroup, _FamilyProperties)
            {
            }

            /// <summary>
            /// This is the factory that builds an element, passing this descriptor, the parent
            /// module and the caller's initial properties.
            /// </summary>
            public override IPhysicalElement CreateElement (Module ParentModule, Property.Owner InitialProperties)
            {
                return new RopePull(this, ParentModule, InitialProperties);
            }
        }

        /// <summary>
        /// The ten circuits cover single-channel, dual-channel and complementary wiring.
        /// </summary>
        static RopePull ()
        {
            _FamilyCircuits.Add(CircuitDefinition.SingleChannel1Terminal);
            _FamilyCircuits.Add(CircuitDefinition.SingleChannel2Terminal);
            _FamilyCircuits.Add(CircuitDefinition.SingleChannelPNPSwitch);
            _FamilyCircuits.Add(CircuitDefinition.DualChannel2Terminal);
            _FamilyCircuits.Add(CircuitDefinition.DualChannel3Terminal);
            _FamilyCircuits.Add(CircuitDefinition.DualChannel4Terminal);
            _FamilyCircuits.Add(CircuitDefinition.DualChannelPNPSwitch);
            _FamilyCircuits.Add(CircuitDefinition.Complimentary2Terminal);
            _FamilyCircuits.Add(CircuitDefinition.Complimentary3Terminal);
            _FamilyCircuits.Add(CircuitDefinition.ComplimentaryPNPSwitch);

            _FamilyProperties.AddProperty(new Property.TextStrings.Name("RP", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            _FamilyProperties.AddProperty(new Property.Selections.Module());
            // The default circuit is DualChannel4Terminal, which is one of the ten listed above.
            _FamilyProperties.AddProperty(new Property.Circuit(_FamilyCircuitGroup, CircuitDefinition.DualChannel4Terminal));
            _FamilyProperties.AddProperty(new Property.Enumerations.Simultaneity());
            _FamilyProperties.AddProperty(new Property.TimeLimits.DebounceClosedOpen());
            _FamilyProperties.AddProperty(new Property.TimeLimits.DebounceOpenClosed());
            _FamilyProperties.AddProperty(new Property.Booleans.EnableStartupTest());
            _FamilyProperties.AddProperty(new Property.OutputNodePrimary(1, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
            _FamilyProperties.AddProperty(new Property.Locations.Master());
            _FamilyProperties.AddProperty(new Property.Locations.References());
        }

        /// <summary>
        /// Only the descriptor's element type reaches the base constructor, and the descriptor
        /// object itself is not passed on.
        /// </summary>
        public RopePull (Descriptor descriptor, Module parentModule, Property.Owner initialProperties)
            : base(descriptor.ElementType, parentModule, initialProperties)
        {
        }
    }
}
