/*
 * Defines the RS flip-flop logic block family. Its shared template holds a default name, a set
 * input node, a reset input node, one primary output node and the Master and References locations.
 * The nested descriptor passes the template to its base class and creates RSFlipFlop instances,
 * handing itself over so the block takes its element type from the descriptor.
 */
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Locations;
using CALVAVO.Model.Property.TextStrings;

namespace CALVAVO.Model.LogicBlock
{
    public class RSFlipFlop : CALVAVO.Model.Element.LogicBlock
    {
        private readonly static CALVAVO.Model.Property.Owner _FamilyProperties = new CALVAVO.Model.Property.Owner();
        /// <summary>
        /// Declared with new, so code that reads FamilyDescriptor through the LogicBlock type gets
        /// the base member, not this one.
        /// </summary>
        public new static readonly Descriptor FamilyDescriptor = new Descriptor();

        static RSFlipFlop()
        {
            _FamilyProperties.AddProperty(new Name("RS", 1, CALVAVO.Model.Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            _FamilyProperties.AddProperty(new InputNodeSet(0, 1));
            _FamilyProperties.AddProperty(new InputNodeReset(0, 1, false));
            _FamilyProperties.AddProperty(new OutputNodePrimary(1, CALVAVO.Model.Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Locations.Master());
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Locations.References());
        }

        /// <summary>
        /// Passes the literal 2 as the second base argument, where NOT passes the logic-block grid
        /// row height constant.
        /// </summary>
        public RSFlipFlop(Descriptor descriptor, CALVAVO.Model.Property.Owner initialProperties)
            : base(descriptor.ElementType, 2, initialProperties)
        {
        }

        /// <summary>
        /// Hides the inherited Descriptor type by name, so within this class Descriptor always
        /// means this nested class.
        /// </summary>
        public new class Descriptor : BlockElementDescriptor
        {
            public Descriptor()
                : base(CategoryType.LOGIC_BLOCK, ElementType.LOGIC_BLOCK_RS_FLIP_FLOP, _FamilyProperties)
            {
            }

            public override CALVAVO.Model.Element.Block CreateBlock(CALVAVO.Model.Property.Owner InitialProperties)
            {
                return new RSFlipFlop(this, InitialProperties);
            }
        }
    }
}
