using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Locations;
using CALVAVO.Model.Property.Selections;

namespace CALVAVO.Model.VirtualStatusOutputs
{
    /// <summary>
    /// A virtual status output element that represents a virtual bypass block.
    /// </summary>
    public class Bypass : Element.VirtualStatusOutput
    {
		/// <summary>
		/// One owner is shared by the descriptor and every bypass instance. It is filled once, in
		/// the static constructor.
		/// </summary>
		private static readonly CALVAVO.Model.Property.Owner _FamilyProperties;

        /// <summary>Bypass-specific family descriptor</summary>
        public static readonly Descriptor FamilyDescriptor;

        static Bypass()
		{
			// This must exist before the descriptor on the next line is built, because the
			// Descriptor constructor passes Bypass._FamilyProperties to its base. Reversing the
			// two lines would pass null.
			_FamilyProperties = new CALVAVO.Model.Property.Owner();
			 FamilyDescriptor = new Bypass.Descriptor();
            // Every virtual status output type carries a PROFINET location, an EtherCAT location
            // and a VirtualStatusOutputNumber. Only the property after them differs by type.
            _FamilyProperties.AddProperty(new ProfinetLocation());
            _FamilyProperties.AddProperty(new EthercatLocation());
            _FamilyProperties.AddProperty(new VirtualStatusOutputNumber());
            // This is the one bypass-specific property. Mute adds MutingBlock in the same
            // position.
            _FamilyProperties.AddProperty(new BypassBlock());
        }

		/// <summary>
		/// Constructs a bypass instance.
		/// </summary>
		/// <param name="descriptor">The element descriptor used to construct this element</param>
		/// <param name="initialProperties">The initial properties of the output</param>
		public Bypass(Descriptor descriptor, CALVAVO.Model.Property.Owner initialProperties) : base(descriptor.ElementType, initialProperties)
        {
            // No operation
        }

        #region Descriptor

        /// <summary>A bypass-specific element descriptor</summary>
        public class Descriptor : VirtualElementDescriptor
		{
			/// <summary>
			/// Constructs an element descriptor
			/// </summary>
			public Descriptor()
				: base(CategoryType.VIRTUAL_STATUS_OUTPUT, ElementType.STATUS_OUTPUT_BYPASS, Bypass._FamilyProperties)
			{
				// No operation
			}

			/// <summary>
			/// A factory method used to create bypass status output element instance.
			/// </summary>
			/// <param name="InitialProperties">The initial properties of the element</param>
			/// <returns>The bypass output instance</returns>
			public override Element.VirtualStatusOutput CreateOutput(Owner InitialProperties)
			{
				// Each call returns a new status output built from the caller's properties.
				return (new Bypass(this, InitialProperties));
			}
		}
    #endregion
    }
}
