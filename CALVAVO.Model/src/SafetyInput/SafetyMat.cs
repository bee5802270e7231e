/*
 * Describes the safety mat input family, which offers a single circuit, its default property set,
 * and a descriptor that creates elements. The structure matches the rope pull family. The field
 * initializers run in order before the static constructor, so the descriptor is built before the
 * circuit list and the property owner are filled.
 */
using System.Collections.Generic;

using log4net;

using CALVAVO.Device;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;

namespace CALVAVO.Model.SafetyInput
{
    public class SafetyMat : Element.SafetyInput
    {
        /// <summary>
        /// The static constructor fills this list with exactly one circuit, and _FamilyCircuitGroup
        /// is built from it.
        /// </summary>
        private static readonly List<CircuitDefinition> _FamilyCircuits = new List<CircuitDefinition>();
        private static readonly CircuitGroup _FamilyCircuitGroup = new CircuitGroup(_FamilyCircuits);
        private static readonly Property.Owner _FamilyProperties = new Property.Owner();

        /// <summary>
        /// This field must follow the circuit group and property fields, because the descriptor's
        /// constructor reads them.
        /// </summary>
        public static readonly Descriptor FamilyDescriptor = new Descriptor();

        /// <summary>
        /// The new modifier hides the inherited member named Descriptor.
        /// </summary>
        public new class Descriptor : PhysicalElementDescriptor
        {
            public Descriptor ()
                : base(CategoryType.SAFETY_INPUT, ElementType.SAFETY_INPUT_SAFETY_MAT, _FamilyCircuitGroup, _FamilyProperties)
            {
            }

            /// <summary>
            /// This is the factory used to create a safety mat element on a given module with
            /// initial properties.
            /// </summary>
            public override IPhysicalElement CreateElement (Module ParentModule, Property.Owner InitialProperties)
            {
                return new SafetyMat(this, ParentModule, InitialProperties);
            }
        }

        static SafetyMat ()
        {
            // SafetyMat4Terminal is the only circuit in the family, so it is also the only
            // possible default.
            _FamilyCircuits.Add(CircuitDefinition.SafetyMat4Terminal);

            _FamilyProperties.AddProperty(new Property.TextStrings.Name("SM", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            _FamilyProperties.AddProperty(new Property.Selections.Module());
            // Unlike the rope pull family, safety mats have no Simultaneity property, because no
            // dual-channel choice exists.
            _FamilyProperties.AddProperty(new Property.Circuit(_FamilyCircuitGroup, CircuitDefinition.SafetyMat4Terminal));
            _FamilyProperties.AddProperty(new Property.TimeLimits.DebounceClosedOpen());
            _FamilyProperties.AddProperty(new Property.TimeLimits.DebounceOpenClosed());
            _FamilyProperties.AddProperty(new Property.Booleans.EnableStartupTest());
            _FamilyProperties.AddProperty(new Property.OutputNodePrimary(1, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
            _FamilyProperties.AddProperty(new Property.Locations.Master());
            _FamilyProperties.AddProperty(new Property.Locations.References());
        }

        /// <summary>
        /// Only the descriptor's ElementType is passed to the base constructor.
        /// </summary>
        public SafetyMat (Descriptor descriptor, Module parentModule, Property.Owner initialProperties)
            : base(descriptor.ElementType, parentModule, initialProperties)
        {
        }
    }
}
