using CALVAVO.Model.Property;
using CALVAVO.Model.Property.TextStrings;

namespace CALVAVO.Model.LogicBlock
{
    /// <summary>
    /// OR logic block: the output is on while any input is on. Set to the RESET input class it combines reset signals.
    /// </summary>
    public class OR : CALVAVO.Model.Element.LogicBlock
    {
        private readonly static Property.Owner _FamilyProperties = new Property.Owner();
        public static readonly Descriptor FamilyDescriptor = new Descriptor();

        static OR()
        {
            _FamilyProperties.AddProperty(new Name(DefaultPrefix.ORGate, 1, CALVAVO.Model.Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            // Two to MAXIMUM_INPUT_NODE_CONNECTIONS inputs, two enabled to start.
            _FamilyProperties.AddProperty(new InputNodePrimary(2, CALVAVO.Model.Constants.MAXIMUM_INPUT_NODE_CONNECTIONS, false, false));
            _FamilyProperties.AddProperty(new OutputNodePrimary(1, CALVAVO.Model.Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
            // REGULAR by default; RESET makes the gate combine reset signals.
            _FamilyProperties.AddProperty(new Property.Enumerations.InputClass());
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Locations.Master());
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Locations.References());
        }

        public OR(Descriptor descriptor, Property.Owner initialProperties)
            : base(descriptor.ElementType, CALVAVO.Model.Constants.MAX_GRID_ROW_HEIGHT_LOGIC_BLOCK, initialProperties)
        {
        }

        public class Descriptor : BlockElementDescriptor
        {
            public Descriptor()
                : base(CategoryType.LOGIC_BLOCK, ElementType.LOGIC_BLOCK_OR, _FamilyProperties)
            {
            }

            public override CALVAVO.Model.Element.Block CreateBlock(Property.Owner InitialProperties)
            {
                return new OR(this, InitialProperties);
            }
        }
    }
}
