/*
 * Defines the cancel-off-delay non-safety input family. Three static lists are built first: the
 * allowed circuit definitions, a circuit group wrapping them, and the property template. The
 * descriptor is then built from the group and the template while both are still empty. Only
 * afterwards does the static constructor add three single-channel circuits and the default
 * properties: name, module, circuit, monitored reset, one output node and the locations.
 * CreateElement ties each new element to the parent module it is given.
 */
using System.Collections.Generic;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Booleans;
using CALVAVO.Model.Property.Locations;
using CALVAVO.Model.Property.Selections;
using CALVAVO.Model.Property.TextStrings;

namespace CALVAVO.Model.NonSafetyInput
{
    public class CancelOffDelay : Element.NonSafetyInput, ICancelOffDelay
    {
        /// <summary>
        /// The list, the group and the owner must stay declared in this order, above
        /// FamilyDescriptor, so that none of them is null when later initialisers use it.
        /// </summary>
        private readonly static List<CircuitDefinition> _FamilyCircuits = new List<CircuitDefinition>();
        private readonly static CircuitGroup _FamilyCircuitGroup = new CircuitGroup(_FamilyCircuits);
        private readonly static Owner _FamilyProperties = new Owner();
        public static readonly Descriptor FamilyDescriptor = new Descriptor();

        static CancelOffDelay()
        {
            // Setup the default allowable Circuits
            _FamilyCircuits.Add(CircuitDefinition.SingleChannel1Terminal);
            _FamilyCircuits.Add(CircuitDefinition.SingleChannel2Terminal);
            _FamilyCircuits.Add(CircuitDefinition.SingleChannelPNPSwitch);

            _FamilyProperties.AddProperty(new Name("CD", 1, CALVAVO.Model.Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Selections.Module());
            // The default circuit, SingleChannel1Terminal, is one of the three entries just added
            // to the allowed list.
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Circuit(_FamilyCircuitGroup, CircuitDefinition.SingleChannel1Terminal));
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Booleans.MonitoredReset());
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.OutputNodePrimary(1, CALVAVO.Model.Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Locations.Master());
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Locations.References());
        }

        public CancelOffDelay(Descriptor descriptor, CALVAVO.Model.Module parentModule, CALVAVO.Model.Property.Owner initialProperties)
            : base(descriptor.ElementType, parentModule, initialProperties)
        {
        }

        public new class Descriptor : PhysicalElementDescriptor
        {
            public Descriptor()
                : base(CategoryType.NON_SAFETY_INPUT, ElementType.NON_SAFETY_INPUT_CANCEL_OFF_DELAY, _FamilyCircuitGroup, _FamilyProperties)
            {
            }

            /// <summary>
            /// Passes the descriptor itself, so the new element's type is always this descriptor's
            /// element type.
            /// </summary>
            public override CALVAVO.Model.Element.IPhysicalElement CreateElement(CALVAVO.Model.Module ParentModule, CALVAVO.Model.Property.Owner InitialProperties)
            {
                return new CancelOffDelay(this, ParentModule, InitialProperties);
            }
        }
    }
}
