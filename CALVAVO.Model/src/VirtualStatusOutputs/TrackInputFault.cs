using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Locations;
using CALVAVO.Model.Property.Selections;

namespace CALVAVO.Model.VirtualStatusOutputs
{
    /// <summary>
    /// A virtual status output element that represents a virtual track input fault.
    /// </summary>
    public class TrackInputFault : Element.VirtualStatusOutput
    {
		/// <summary>
		/// One owner is shared by the descriptor and every track input fault instance. It is filled
		/// once, in the static constructor.
		/// </summary>
		private static readonly CALVAVO.Model.Property.Owner _FamilyProperties;

        /// <summary>Track-Input-Fault-specific family descriptor</summary>
        public static readonly Descriptor FamilyDescriptor;

        static TrackInputFault()
		{
			// This must be created before the descriptor, whose constructor passes
			// TrackInputFault._FamilyProperties to its base. Swapping the lines would pass null.
			_FamilyProperties = new CALVAVO.Model.Property.Owner();
			 FamilyDescriptor = new TrackInputFault.Descriptor();
            _FamilyProperties.AddProperty(new ProfinetLocation());
            _FamilyProperties.AddProperty(new EthercatLocation());
            _FamilyProperties.AddProperty(new VirtualStatusOutputNumber());
            // This has the same Input selection as TrackInput. Beyond their names, the two types
            // differ only in element type.
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Selections.Input());
        }

		/// <summary>
		/// Constructs a track input fault instance.
		/// </summary>
		/// <param name="descriptor">The element descriptor used to construct this element</param>
		/// <param name="initialProperties">The initial properties of the element</param>
		public TrackInputFault(Descriptor descriptor, CALVAVO.Model.Property.Owner initialProperties) : base(descriptor.ElementType, initialProperties)
        {
            // No operation
        }

        #region Descriptor

        /// <summary>A track-input-fault-specific element descriptor</summary>
        public class Descriptor : VirtualElementDescriptor
		{
			/// <summary>
			/// Constructs an element descriptor
			/// </summary>
			public Descriptor()
				: base(CategoryType.VIRTUAL_STATUS_OUTPUT, ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT, TrackInputFault._FamilyProperties)
			{
				// No operation
			}

			/// <summary>
			/// A factory method used to create a track Input fault status output element instance.
			/// </summary>
			/// <param name="InitialProperties">The initial properties of the element</param>
			/// <returns>The track input fault instance</returns>
			public override Element.VirtualStatusOutput CreateOutput(Owner InitialProperties)
			{
				// Each call returns a new track input fault status output built from the caller's
				// properties.
				return (new TrackInputFault(this, InitialProperties));
			}
		}
    #endregion
    }
}
