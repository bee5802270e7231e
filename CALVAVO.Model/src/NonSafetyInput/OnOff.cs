/*
 * Defines the on/off non-safety input family. Static initialisers set up the allowed circuit list,
 * a circuit group over it, the property template and the descriptor, in that order. The static
 * constructor then adds three single-channel circuits and a template with a name, a module, a
 * circuit, one output node and the locations. It also adds two debounce time limits, one for each
 * switching direction. CreateElement produces elements bound to the supplied parent module.
 */
using System.Collections.Generic;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Locations;
using CALVAVO.Model.Property.Selections;
using CALVAVO.Model.Property.TextStrings;
using CALVAVO.Model.Property.TimeLimits;

namespace CALVAVO.Model.NonSafetyInput
{
    public class OnOff : Element.NonSafetyInput, IOnOff
    {
        /// <summary>
        /// Declaration order is required: the group, the owner and finally the descriptor each
        /// depend on fields initialised before them.
        /// </summary>
        private readonly static List<CircuitDefinition> _FamilyCircuits = new List<CircuitDefinition>();
        private readonly static CircuitGroup _FamilyCircuitGroup = new CircuitGroup(_FamilyCircuits);
        private readonly static Owner _FamilyProperties = new Owner();
        public static readonly Descriptor FamilyDescriptor = new Descriptor();

        static OnOff()
        {
            // Setup the default allowable Circuits
            _FamilyCircuits.Add(CircuitDefinition.SingleChannel1Terminal);
            _FamilyCircuits.Add(CircuitDefinition.SingleChannel2Terminal);
            _FamilyCircuits.Add(CircuitDefinition.SingleChannelPNPSwitch);

            _FamilyProperties.AddProperty(new Name("ON", 1, CALVAVO.Model.Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Selections.Module());
            // The default circuit is SingleChannel1Terminal, one of the three allowed entries.
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Circuit(_FamilyCircuitGroup, CircuitDefinition.SingleChannel1Terminal));
            // Closed-to-open and open-to-closed debounce are separate properties, so each
            // direction can be limited on its own.
            _FamilyProperties.AddProperty(new DebounceClosedOpen());
            _FamilyProperties.AddProperty(new DebounceOpenClosed());
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.OutputNodePrimary(1, CALVAVO.Model.Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Locations.Master());
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Locations.References());
        }

        public OnOff(Descriptor descriptor, CALVAVO.Model.Module parentModule, CALVAVO.Model.Property.Owner initialProperties)
            : base(descriptor.ElementType, parentModule, initialProperties)
        {
        }

        public new class Descriptor : PhysicalElementDescriptor
        {
            public Descriptor()
                : base(CategoryType.NON_SAFETY_INPUT, ElementType.NON_SAFETY_INPUT_ON_OFF, _FamilyCircuitGroup, _FamilyProperties)
            {
            }

            /// <summary>
            /// Hands itself over, so the element's type is taken from this descriptor.
            /// </summary>
            public override CALVAVO.Model.Element.IPhysicalElement CreateElement(CALVAVO.Model.Module ParentModule, CALVAVO.Model.Property.Owner InitialProperties)
            {
                return new OnOff(this, ParentModule, InitialProperties);
            }
        }
    }
}
