using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Locations;
using CALVAVO.Model.Property.Selections;

namespace CALVAVO.Model.VirtualStatusOutputs
{
    /// <summary>
    /// A virtual status output element that represents a virtual mute block.
    /// </summary>
    public class Mute : Element.VirtualStatusOutput
    {
		/// <summary>
		/// One owner is shared by the descriptor and every mute instance. It is filled once, in the
		/// static constructor.
		/// </summary>
		private static readonly CALVAVO.Model.Property.Owner _FamilyProperties;

        /// <summary>Mute-specific family descriptor</summary>
        public static readonly Descriptor FamilyDescriptor;

        static Mute()
		{
			// This must precede the descriptor construction, because Mute.Descriptor passes
			// Mute._FamilyProperties to its base. Reversing the lines would hand it null.
			_FamilyProperties = new CALVAVO.Model.Property.Owner();
			 FamilyDescriptor = new Mute.Descriptor();
            // These are the same two fieldbus locations and output number that every virtual
            // status output type carries.
            _FamilyProperties.AddProperty(new ProfinetLocation());
            _FamilyProperties.AddProperty(new EthercatLocation());
            _FamilyProperties.AddProperty(new VirtualStatusOutputNumber());
            // This is the one mute-specific property. Bypass adds BypassBlock in the same
            // position.
            _FamilyProperties.AddProperty(new MutingBlock());
        }

		/// <summary>
		/// Constructs a mute instance.
		/// </summary>
		/// <param name="descriptor">The element descriptor used to construct this element</param>
		/// <param name="initialProperties">The initial properties of the output</param>
		public Mute(Descriptor descriptor, CALVAVO.Model.Property.Owner initialProperties) : base(descriptor.ElementType, initialProperties)
        {
            // No operation
        }

        #region Descriptor

        /// <summary>A mute-specific element descriptor</summary>
        public class Descriptor : VirtualElementDescriptor
		{
			/// <summary>
			/// Constructs an element descriptor
			/// </summary>
			public Descriptor()
				: base(CategoryType.VIRTUAL_STATUS_OUTPUT, ElementType.STATUS_OUTPUT_MUTE, Mute._FamilyProperties)
			{
				// No operation
			}

			/// <summary>
			/// A factory method used to create a mute status output element instance.
			/// </summary>
			/// <param name="InitialProperties">The initial properties of the element</param>
			/// <returns>The mute output instance</returns>
			public override Element.VirtualStatusOutput CreateOutput(Owner InitialProperties)
			{
				// Each call returns a new status output built from the caller's properties.
				return (new Mute(this, InitialProperties));
			}
		}
    #endregion
    }
}
