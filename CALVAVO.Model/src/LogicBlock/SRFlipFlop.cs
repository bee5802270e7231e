namespace CALVAVO.Model.LogicBlock
{
    /// <include file='DOCUMENTATION/Model/all.xml' path='Model/Element[@name="Block:LogicBlock:11:SR"]/*' />
    public class SRFlipFlop : Element.LogicBlock
    {
        #region Variables

        /// <summary>
        /// Properties shared by all object of this class.
        /// </summary>
        new private static readonly CALVAVO.Model.Property.Owner _FamilyProperties;

        /// <summary>
        /// Descriptor for objects of this class.
        /// </summary>
        public static readonly Descriptor FamilyDescriptor;

        #endregion

        /// <summary>
        /// Create family properties and descriptor.
        /// </summary>
        static SRFlipFlop()
        {
            _FamilyProperties = new CALVAVO.Model.Property.Owner();
            // Must stay after the line above: the Descriptor constructor passes _FamilyProperties
            // to its base, which would still be null if the descriptor were created first.
            FamilyDescriptor = new Descriptor();

            _FamilyProperties.AddProperty(new Property.TextStrings.Name("SR", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            _FamilyProperties.AddProperty(new Property.InputNodeSet(0, 1));
            _FamilyProperties.AddProperty(new Property.InputNodeReset(0, 1, false));
            _FamilyProperties.AddProperty(new Property.OutputNodePrimary(1, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
            _FamilyProperties.AddProperty(new Property.Locations.Master());
            _FamilyProperties.AddProperty(new Property.Locations.References());
        }

        /// <summary>
        /// Create a SR flip flop with a certain set of properties.
        /// 
        /// Called by FamilyDescriptor or Copy.
        /// </summary>
        /// <param name="descriptor">Descriptor for this object.</param>
        /// <param name="initialProperties">Initial properties.</param>
        public SRFlipFlop(SRFlipFlop.Descriptor descriptor, CALVAVO.Model.Property.Owner initialProperties)
                   : base(descriptor.ElementType, 2, initialProperties)
        {
        }

        #region Descriptor

        /// <summary>
        /// Descriptor for SR flip flops.
        /// </summary>
        public class Descriptor : BlockElementDescriptor
        {
            /// <summary>
            /// Every descriptor, including FamilyDescriptor, is given the same static
            /// _FamilyProperties object rather than its own set.
            /// </summary>
            public Descriptor()
                : base(CategoryType.LOGIC_BLOCK, ElementType.LOGIC_BLOCK_SR_FLIP_FLOP,
                       _FamilyProperties)
            {
            }

            public override Element.Block CreateBlock(Property.Owner InitialProperties = null)
            {
                // InitialProperties defaults to null and is passed on unchanged, so the SRFlipFlop
                // constructor and its base receive null when the caller gives no properties.
                return new SRFlipFlop(this, InitialProperties);
            }
        }

        #endregion
    }
}
