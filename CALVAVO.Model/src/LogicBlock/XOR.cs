using CALVAVO.Model.Property;
using CALVAVO.Model.Property.TextStrings;

namespace CALVAVO.Model.LogicBlock
{
    /// <summary>
    /// XOR logic block: the output is on while an odd number of inputs is on.
    /// </summary>
    public class XOR : CALVAVO.Model.Element.LogicBlock
    {
        /// <summary>
        /// Declared before FamilyDescriptor because static initializers run in textual order: the
        /// owner exists when the descriptor is built, and the static constructor fills it only
        /// afterwards.
        /// </summary>
        private readonly static Property.Owner _FamilyProperties = new Property.Owner();
        public static readonly Descriptor FamilyDescriptor = new Descriptor();

        static XOR()
        {
            _FamilyProperties.AddProperty(new Name(DefaultPrefix.XORGate, 1, CALVAVO.Model.Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            // Two to MAXIMUM_INPUT_NODE_CONNECTIONS inputs, two enabled to start.
            _FamilyProperties.AddProperty(new InputNodePrimary(2, CALVAVO.Model.Constants.MAXIMUM_INPUT_NODE_CONNECTIONS, false, false));
            // One to MAXIMUM_OUTPUT_NODE_CONNECTIONS output connections, none optional to start.
            _FamilyProperties.AddProperty(new OutputNodePrimary(1, CALVAVO.Model.Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Locations.Master());
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Locations.References());
        }

        /// <summary>
        /// Every XOR gets the same row height, MAX_GRID_ROW_HEIGHT_LOGIC_BLOCK; the descriptor only
        /// supplies the element type.
        /// </summary>
        public XOR(Descriptor descriptor, Property.Owner initialProperties)
            : base(descriptor.ElementType, CALVAVO.Model.Constants.MAX_GRID_ROW_HEIGHT_LOGIC_BLOCK, initialProperties)
        {
        }

        public class Descriptor : BlockElementDescriptor
        {
            public Descriptor()
                : base(CategoryType.LOGIC_BLOCK, ElementType.LOGIC_BLOCK_XOR, _FamilyProperties)
            {
            }

            public override CALVAVO.Model.Element.Block CreateBlock(Property.Owner InitialProperties)
            {
                // Each call builds a new block, so blocks never share an instance.
                return new XOR(this, InitialProperties);
            }
        }
    }
}
