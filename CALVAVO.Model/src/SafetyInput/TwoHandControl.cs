/*
 * Describes the two-hand control input family, which uses only dual-channel or dual complementary
 * circuits, its default properties, and a descriptor that creates elements. The layout matches the
 * rope pull and safety mat families. The field initializers, including the descriptor, run before
 * the static constructor fills the circuit list and the property owner. This family's three dual
 * complementary circuits are the same ones the circuit rules add to the muting sensor pair set.
 */
using System.Collections.Generic;

using log4net;

using CALVAVO.Device;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;

namespace CALVAVO.Model.SafetyInput
{
    public class TwoHandControl : Element.SafetyInput
    {
        /// <summary>
        /// All two-hand control elements share this list, and it is filled once in the static
        /// constructor.
        /// </summary>
        private static readonly List<CircuitDefinition> _FamilyCircuits = new List<CircuitDefinition>();
        private static readonly CircuitGroup _FamilyCircuitGroup = new CircuitGroup(_FamilyCircuits);
        private static readonly Property.Owner _FamilyProperties = new Property.Owner();

        /// <summary>
        /// This field is declared after the fields it reads, so they are already constructed when
        /// the descriptor is built.
        /// </summary>
        public static readonly Descriptor FamilyDescriptor = new Descriptor();

        /// <summary>
        /// The new modifier hides the inherited member named Descriptor.
        /// </summary>
        public new class Descriptor : PhysicalElementDescriptor
        {
            public Descriptor ()
                : base(CategoryType.SAFETY_INPUT, ElementType.SAFETY_INPUT_TWO_HAND_CONTROL, _FamilyCircuitGroup, _FamilyProperties)
            {
            }

            /// <summary>
            /// This is the factory that creates a two-hand control element from a module and
            /// initial properties.
            /// </summary>
            public override IPhysicalElement CreateElement (Module ParentModule, Property.Owner InitialProperties)
            {
                return new TwoHandControl(this, ParentModule, InitialProperties);
            }
        }

        /// <summary>
        /// No single-channel circuit is added, so this family always uses two channels.
        /// </summary>
        static TwoHandControl ()
        {
            _FamilyCircuits.Add(CircuitDefinition.DualChannel2Terminal);
            _FamilyCircuits.Add(CircuitDefinition.DualChannel3Terminal);
            _FamilyCircuits.Add(CircuitDefinition.DualChannel4Terminal);
            _FamilyCircuits.Add(CircuitDefinition.DualChannelPNPSwitch);
            _FamilyCircuits.Add(CircuitDefinition.DualComplimentary4Terminal);
            _FamilyCircuits.Add(CircuitDefinition.DualComplimentary5Terminal);
            _FamilyCircuits.Add(CircuitDefinition.DualComplimentaryPNPSwitch);

            _FamilyProperties.AddProperty(new Property.TextStrings.Name("TC", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            _FamilyProperties.AddProperty(new Property.Selections.Module());
            // The default circuit is DualComplimentaryPNPSwitch, which is one of the seven
            // circuits listed above.
            _FamilyProperties.AddProperty(new Property.Circuit(_FamilyCircuitGroup, CircuitDefinition.DualComplimentaryPNPSwitch));
            _FamilyProperties.AddProperty(new Property.Enumerations.Simultaneity());
            _FamilyProperties.AddProperty(new Property.TimeLimits.DebounceClosedOpen());
            _FamilyProperties.AddProperty(new Property.TimeLimits.DebounceOpenClosed());
            // Unlike the rope pull and safety mat families, no EnableStartupTest property is added
            // to this family.
            _FamilyProperties.AddProperty(new Property.OutputNodePrimary(1, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
            _FamilyProperties.AddProperty(new Property.Locations.Master());
            _FamilyProperties.AddProperty(new Property.Locations.References());
        }

        /// <summary>
        /// Only the descriptor's element type reaches the base constructor.
        /// </summary>
        public TwoHandControl (Descriptor descriptor, Module parentModule, Property.Owner initialProperties)
            : base(descriptor.ElementType, parentModule, initialProperties)
        {
        }
    }
}
