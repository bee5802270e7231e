/*
 * Defines the manual reset non-safety input family using the same pattern as the other
 * single-channel inputs. Static fields build the allowed circuit list, its group, the property
 * template and then the descriptor. The static constructor fills the list and the template
 * afterwards. Unlike the cancel-off-delay and mute-enable families, this template also carries a
 * ResetOptions property alongside MonitoredReset. CreateElement builds each element with the
 * parent module and initial properties it is given.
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
    public class ManualReset : Element.NonSafetyInput, IManualReset
    {
        /// <summary>
        /// Initialiser order matters: the group wraps this list and the descriptor takes the group
        /// and owner, so both must be declared first.
        /// </summary>
        private readonly static List<CircuitDefinition> _FamilyCircuits = new List<CircuitDefinition>();
        private readonly static CircuitGroup _FamilyCircuitGroup = new CircuitGroup(_FamilyCircuits);
        private readonly static Owner _FamilyProperties = new Owner();
        public static readonly Descriptor FamilyDescriptor = new Descriptor();

        static ManualReset()
        {
            // Setup the default allowable Circuits
            _FamilyCircuits.Add(CircuitDefinition.SingleChannel1Terminal);
            _FamilyCircuits.Add(CircuitDefinition.SingleChannel2Terminal);
            _FamilyCircuits.Add(CircuitDefinition.SingleChannelPNPSwitch);

            _FamilyProperties.AddProperty(new Name("MR", 1, CALVAVO.Model.Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Selections.Module());
            // The circuit property defaults to SingleChannel1Terminal, which is among the allowed
            // circuits above.
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Circuit(_FamilyCircuitGroup, CircuitDefinition.SingleChannel1Terminal));
            _FamilyProperties.AddProperty(new MonitoredReset());
            // ResetOptions is the property that distinguishes this family's template from the
            // other single-channel non-safety inputs shown here.
            _FamilyProperties.AddProperty(new ResetOptions());
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.OutputNodePrimary(1, CALVAVO.Model.Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Locations.Master());
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Locations.References());
        }

        public ManualReset(Descriptor descriptor, CALVAVO.Model.Module parentModule, CALVAVO.Model.Property.Owner initialProperties)
            : base(descriptor.ElementType, parentModule, initialProperties)
        {
        }

        public new class Descriptor : PhysicalElementDescriptor
        {
            public Descriptor()
                : base(CategoryType.NON_SAFETY_INPUT, ElementType.NON_SAFETY_INPUT_MANUAL_RESET, _FamilyCircuitGroup, _FamilyProperties)
            {
            }

            /// <summary>
            /// Hands itself to the constructor, so the element's type comes from this descriptor.
            /// </summary>
            public override CALVAVO.Model.Element.IPhysicalElement CreateElement(CALVAVO.Model.Module ParentModule, CALVAVO.Model.Property.Owner InitialProperties)
            {
                return new ManualReset(this, ParentModule, InitialProperties);
            }
        }
    }
}
