using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Locations;
using CALVAVO.Model.Property.Selections;

namespace CALVAVO.Model.VirtualStatusOutputs
{
    /// <summary>
    /// A virtual status output element that represents a virtual track input.
    /// </summary>
    public class TrackInput : Element.VirtualStatusOutput
    {
		/// <summary>
		/// One owner is shared by the descriptor and every track input instance. It is filled once,
		/// in the static constructor.
		/// </summary>
		private static readonly CALVAVO.Model.Property.Owner _FamilyProperties;

        /// <summary>Track-Input-specific family descriptor</summary>
        public static readonly Descriptor FamilyDescriptor;

        static TrackInput()
		{
			// This must precede the descriptor construction on the next line, because the
			// descriptor passes TrackInput._FamilyProperties to its base. Reversing the lines
			// would pass null.
			_FamilyProperties = new CALVAVO.Model.Property.Owner();
			 FamilyDescriptor = new TrackInput.Descriptor();
            _FamilyProperties.AddProperty(new ProfinetLocation());
            _FamilyProperties.AddProperty(new EthercatLocation());
            _FamilyProperties.AddProperty(new VirtualStatusOutputNumber());
            // This Input selection is shared with TrackInputFault and the three input-group types.
            // TrackInputFaultAll has no such selection.
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Selections.Input());
        }

		/// <summary>
		/// Constructs a track input instance.
		/// </summary>
		/// <param name="descriptor">The element descriptor used to construct this element</param>
		/// <param name="initialProperties">The initial properties of the element</param>
		public TrackInput(Descriptor descriptor, CALVAVO.Model.Property.Owner initialProperties) : base(descriptor.ElementType, initialProperties)
        {
            // No operation
        }

        #region Descriptor

        /// <summary>A track-input-specific element descriptor</summary>
        public class Descriptor : VirtualElementDescriptor
		{
			/// <summary>
			/// Constructs an element descriptor
			/// </summary>
			public Descriptor()
				: base(CategoryType.VIRTUAL_STATUS_OUTPUT, ElementType.STATUS_OUTPUT_TRACK_INPUT, TrackInput._FamilyProperties)
			{
				// No operation
			}

			/// <summary>
			/// A factory method used to create a track Input status output element instance.
			/// </summary>
			/// <param name="InitialProperties">The initial properties of the element</param>
			/// <returns>The track input instance</returns>
			public override Element.VirtualStatusOutput CreateOutput(Owner InitialProperties)
			{
				// Each call returns a new track input status output built from the caller's
				// properties.
				return (new TrackInput(this, InitialProperties));
			}
		}
    #endregion
    }
}
