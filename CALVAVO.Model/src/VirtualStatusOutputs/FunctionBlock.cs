using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Locations;
using CALVAVO.Model.Property.Selections;

namespace CALVAVO.Model.VirtualStatusOutputs
{
    /// <summary>
    /// A virtual status output element that represents a virtual function block.
    /// </summary>
    public class FunctionBlock : Element.VirtualStatusOutput
    {
		/// <summary>
		/// One owner is shared by the descriptor and every function block instance. It is filled
		/// once, in the static constructor.
		/// </summary>
		private static readonly CALVAVO.Model.Property.Owner _FamilyProperties;

        /// <summary>Function Block-specific family descriptor</summary>
        public static readonly Descriptor FamilyDescriptor;

        static FunctionBlock()
		{
			// This must be created before the descriptor, which passes
			// FunctionBlock._FamilyProperties to its base constructor. Reversing the two lines
			// would pass null.
			_FamilyProperties = new CALVAVO.Model.Property.Owner();
			 FamilyDescriptor = new FunctionBlock.Descriptor();
            _FamilyProperties.AddProperty(new ProfinetLocation());
            _FamilyProperties.AddProperty(new EthercatLocation());
            _FamilyProperties.AddProperty(new VirtualStatusOutputNumber());
            // This is written in full because inside this class the simple name FunctionBlock
            // means the class itself. The shorter name would not reach the selection property.
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Selections.FunctionBlock());
        }

		/// <summary>
		/// Constructs a function block instance.
		/// </summary>
		/// <param name="descriptor">The element descriptor used to construct this element </param>
		/// <param name="initialProperties">The initial properties of the output</param>
		public FunctionBlock(Descriptor descriptor, CALVAVO.Model.Property.Owner initialProperties) : base(descriptor.ElementType, initialProperties)
        {
            // No operation
        }

        #region Descriptor

        /// <summary>A function-block-specific element descriptor</summary>
        public class Descriptor : VirtualElementDescriptor
		{
			/// <summary>
			/// Constructs an element descriptor
			/// </summary>
			public Descriptor()
				: base(CategoryType.VIRTUAL_STATUS_OUTPUT, ElementType.STATUS_OUTPUT_TRACK_FUNCTION_BLOCK, FunctionBlock._FamilyProperties)
			{
				// No operation
			}

			/// <summary>
			/// A factory method used to construct a function block status output instance.
			/// </summary>
			/// <param name="InitialProperties">The initial properties of the element</param>
			/// <returns>The function block instance</returns>
			public override Element.VirtualStatusOutput CreateOutput(Owner InitialProperties)
			{
				// Each call returns a new function block status output, whose element type is
				// STATUS_OUTPUT_TRACK_FUNCTION_BLOCK.
				return (new FunctionBlock(this, InitialProperties));
			}
		}
    #endregion
    }
}
