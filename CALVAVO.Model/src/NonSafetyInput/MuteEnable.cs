/*
 * Defines the mute-enable non-safety input family. Static initialisers create the circuit list, a
 * group over it, the property template and the descriptor, in that order. The static constructor
 * then adds the three allowed single-channel circuits and a template holding only a name, a
 * module, a circuit, one output node and the locations. This template has no reset or debounce
 * settings. The descriptor's CreateElement builds elements bound to a parent module.
 */
using System.Collections.Generic;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Locations;
using CALVAVO.Model.Property.Selections;
using CALVAVO.Model.Property.TextStrings;

namespace CALVAVO.Model.NonSafetyInput
{
    public class MuteEnable : Element.NonSafetyInput, IMuteEnable
    {
        /// <summary>
        /// Keep these declarations above FamilyDescriptor; each later initialiser needs the earlier
        /// fields to be non-null.
        /// </summary>
        private readonly static List<CircuitDefinition> _FamilyCircuits = new List<CircuitDefinition>();
        private readonly static CircuitGroup _FamilyCircuitGroup = new CircuitGroup(_FamilyCircuits);
        private readonly static Owner _FamilyProperties = new Owner();
        public static readonly Descriptor FamilyDescriptor = new Descriptor();

        static MuteEnable()
        {
            // Setup the default allowable Circuits
            _FamilyCircuits.Add(CircuitDefinition.SingleChannel1Terminal);
            _FamilyCircuits.Add(CircuitDefinition.SingleChannel2Terminal);
            _FamilyCircuits.Add(CircuitDefinition.SingleChannelPNPSwitch);

            _FamilyProperties.AddProperty(new Name("ME", 1, CALVAVO.Model.Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Selections.Module());
            // Defaults to SingleChannel1Terminal, which the loop-free additions above place in the
            // allowed group.
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Circuit(_FamilyCircuitGroup, CircuitDefinition.SingleChannel1Terminal));
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.OutputNodePrimary(1, CALVAVO.Model.Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Locations.Master());
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Locations.References());
        }

        public MuteEnable(Descriptor descriptor, CALVAVO.Model.Module parentModule, CALVAVO.Model.Property.Owner initialProperties)
            : base(descriptor.ElementType, parentModule, initialProperties)
        {
        }

        public new class Descriptor : PhysicalElementDescriptor
        {
            public Descriptor()
                : base(CategoryType.NON_SAFETY_INPUT, ElementType.NON_SAFETY_INPUT_MUTE_ENABLE, _FamilyCircuitGroup, _FamilyProperties)
            {
            }

            /// <summary>
            /// The descriptor passes itself, so the element's type always matches this descriptor.
            /// </summary>
            public override CALVAVO.Model.Element.IPhysicalElement CreateElement(CALVAVO.Model.Module ParentModule, CALVAVO.Model.Property.Owner InitialProperties)
            {
                return new MuteEnable(this, ParentModule, InitialProperties);
            }
        }
    }
}
