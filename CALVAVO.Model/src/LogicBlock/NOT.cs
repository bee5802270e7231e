/*
 * Defines the NOT logic block family. A shared property template holds a default name, one primary
 * input node, one primary output node and the Master and References locations. The nested
 * descriptor hands that template to its base class and builds NOT blocks from properties supplied
 * by the caller. Static field initialisers run in textual order before the static constructor
 * body, so the descriptor is created while the template is still empty.
 */
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Locations;
using CALVAVO.Model.Property.TextStrings;

namespace CALVAVO.Model.LogicBlock
{
    public class NOT : CALVAVO.Model.Element.LogicBlock
    {
        /// <summary>
        /// Must stay declared above FamilyDescriptor, or it would still be null when the
        /// descriptor's constructor passes it to the base class.
        /// </summary>
        private readonly static Property.Owner _FamilyProperties = new Property.Owner();
        public static readonly DescriptorNOTGate FamilyDescriptor = new DescriptorNOTGate();

        static NOT()
        {
            _FamilyProperties.AddProperty(new Name("NOT", 1, CALVAVO.Model.Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            _FamilyProperties.AddProperty(new InputNodePrimary(1, 1, false, false));
            _FamilyProperties.AddProperty(new OutputNodePrimary(1, CALVAVO.Model.Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Locations.Master());
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Locations.References());
        }

        public NOT(Property.Owner initialProperties)
            : base(ElementType.LOGIC_BLOCK_NOT, CALVAVO.Model.Constants.MAX_GRID_ROW_HEIGHT_LOGIC_BLOCK, initialProperties)
        {
        }

        public class DescriptorNOTGate : BlockElementDescriptor
        {
            public DescriptorNOTGate()
                : base(CategoryType.LOGIC_BLOCK, ElementType.LOGIC_BLOCK_NOT, _FamilyProperties)
            {
            }

            public override CALVAVO.Model.Element.Block CreateBlock(Property.Owner InitialProperties)
            {
                return new NOT(InitialProperties);
            }
        }
    }
}
