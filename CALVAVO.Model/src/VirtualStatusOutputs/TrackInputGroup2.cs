using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Locations;
using CALVAVO.Model.Property.Selections;

namespace CALVAVO.Model.VirtualStatusOutputs
{
    /// <summary>
    /// A virtual status output element that represents a virtual track input group 2.
    /// </summary>
    public class TrackInputGroup2 : Element.VirtualStatusOutput
    {
		/// <summary>
		/// One owner is shared by the descriptor and every group 2 instance. It is filled once, in
		/// the static constructor.
		/// </summary>
		private static readonly CALVAVO.Model.Property.Owner _FamilyProperties;

        /// <summary>Track-Input-Group-2-specific family descriptor</summary>
        public static readonly Descriptor FamilyDescriptor;

        static TrackInputGroup2()
		{
			// This must be created before the descriptor, whose constructor passes
			// TrackInputGroup2._FamilyProperties to its base. Reversing these lines would pass
			// null.
			_FamilyProperties = new CALVAVO.Model.Property.Owner();
			 FamilyDescriptor = new TrackInputGroup2.Descriptor();
            _FamilyProperties.AddProperty(new ProfinetLocation());
            _FamilyProperties.AddProperty(new EthercatLocation());
            _FamilyProperties.AddProperty(new VirtualStatusOutputNumber());
            // This is the same Input selection as groups 1 and 3. Only the element type tells the
            // three group types apart.
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Selections.Input());
        }

		/// <summary>
		/// Constructs a track input group 2 instance.
		/// </summary>
		/// <param name="descriptor">The element descriptor used to construct this element</param>
		/// <param name="initialProperties">The initial properties of the element</param>
		public TrackInputGroup2(Descriptor descriptor, CALVAVO.Model.Property.Owner initialProperties) : base(descriptor.ElementType, initialProperties)
        {
            // No operation
        }

        #region Descriptor

        /// <summary>A track-input-group-2-specific element descriptor</summary>
        public class Descriptor : VirtualElementDescriptor
		{
			/// <summary>
			/// Constructs an element descriptor
			/// </summary>
			public Descriptor()
				: base(CategoryType.VIRTUAL_STATUS_OUTPUT, ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP2, TrackInputGroup2._FamilyProperties)
			{
				// No operation
			}

			/// <summary>
			/// A factory method used to create a track input group 2 status output element instance.
			/// </summary>
			/// <param name="InitialProperties">The initial properties of the element</param>
			/// <returns>The track input group 2 instance</returns>
			public override Element.VirtualStatusOutput CreateOutput(Owner InitialProperties)
			{
				// Each call returns a new group 2 status output built from the caller's
				// properties.
				return (new TrackInputGroup2(this, InitialProperties));
			}
		}
    #endregion
    }
}
