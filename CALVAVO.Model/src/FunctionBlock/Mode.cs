/*
 * Defines the mode function block. A static constructor fills one shared Owner with the family's
 * default properties. The nested Descriptor hands that Owner to its base and builds Mode instances
 * through CreateBlock. Each Mode passes its descriptor's ElementType, the fixed value 4 and the
 * caller's initial properties to the FunctionBlock base.
 */
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Locations;
using CALVAVO.Model.Property.TextStrings;
using ElementType = CALVAVO.Model.ElementType;
namespace CALVAVO.Model.FunctionBlock
{
    public class Mode:CALVAVO.Model.Element.FunctionBlock
    {
        private static readonly Owner _FamilyProperties;
        public static readonly Descriptor FamilyDescriptor;

        /// <summary>
        /// Settable link to a PressControl block; nothing in this class assigns it.
        /// </summary>
        public PressControl ParentFunctionBlock { get; set; }

        static Mode()
        {
            _FamilyProperties = new Owner();
            // Must come after the Owner is created, because the Descriptor constructor passes
            // _FamilyProperties to its base and would otherwise pass null.
            FamilyDescriptor = new Descriptor();
            _FamilyProperties.AddProperty(new Name("MO", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            _FamilyProperties.AddProperty(new InputNodeModeRun(1, 1));
            _FamilyProperties.AddProperty(new InputNodeModeInchUp(1, 1));
            _FamilyProperties.AddProperty(new InputNodeModeInchDown(1, 1));
            _FamilyProperties.AddProperty(new OutputNodePrimary(1, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
            _FamilyProperties.AddProperty(new Master());
            _FamilyProperties.AddProperty(new References());
        }
        public Mode(Descriptor descriptor, Owner initialProperties)
            : base(descriptor.ElementType, 4, initialProperties)
        {
        }
        public class Descriptor : BlockElementDescriptor
        {
            public Descriptor()
                : base(CategoryType.FUNCTION_BLOCK, ElementType.FUNCTION_BLOCK_MODE, _FamilyProperties)
            {
            }
            public override Model.Element.Block CreateBlock(Owner InitialProperties)
            {
                return new Mode(this, InitialProperties);
            }
        }
    }

}
