using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Locations;
using CALVAVO.Model.Property.Selections;

namespace CALVAVO.Model.VirtualStatusOutputs
{
    /// <summary>
    /// A virtual status output element that represents a virtual track input fault all.
    /// </summary>
    public class TrackInputFaultAll : Element.VirtualStatusOutput
    {
		/// <summary>
		/// One owner is shared by the descriptor and every instance of this type. It is filled
		/// once, in the static constructor.
		/// </summary>
		private static readonly CALVAVO.Model.Property.Owner _FamilyProperties;

        /// <summary>Track-Input-Fault-All-specific family descriptor</summary>
        public static readonly Descriptor FamilyDescriptor;

        static TrackInputFaultAll()
		{
			// This must be assigned before the descriptor is built, because the descriptor passes
			// TrackInputFaultAll._FamilyProperties to its base. Reversing the lines would pass
			// null.
			_FamilyProperties = new CALVAVO.Model.Property.Owner();
			FamilyDescriptor = new TrackInputFaultAll.Descriptor();
            _FamilyProperties.AddProperty(new ProfinetLocation());
            _FamilyProperties.AddProperty(new EthercatLocation());
            // Unlike TrackInputFault, no Input selection follows. This type carries only the two
            // fieldbus locations and the output number.
            _FamilyProperties.AddProperty(new VirtualStatusOutputNumber());
        }

		/// <summary>
		/// Constructs a track input fault all instance.
		/// </summary>
		/// <param name="descriptor">The element descriptor used to construct this element</param>
		/// <param name="initialProperties">The initial properties of the element</param>
		public TrackInputFaultAll(Descriptor descriptor, CALVAVO.Model.Property.Owner initialProperties) : base(descriptor.ElementType, initialProperties)
        {
            // No operation
        }

        #region Descriptor

        /// <summary>A track-input-all-fault-specific element descriptor</summary>
        public class Descriptor : VirtualElementDescriptor
		{
			/// <summary>
			/// Constructs an element descriptor
			/// </summary>
			public Descriptor()
				: base(CategoryType.VIRTUAL_STATUS_OUTPUT, ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT_ALL, TrackInputFaultAll._FamilyProperties)
			{
				// No operation
			}

			/// <summary>
			/// A factory method used to create a track Input fault all status output element instance.
			/// </summary>
			/// <param name="InitialProperties">The initial properties of the element</param>
			/// <returns>The track input fault all instance</returns>
			public override Element.VirtualStatusOutput CreateOutput(Owner InitialProperties)
			{
				// Each call returns a new status output built from the caller's properties.
				return (new TrackInputFaultAll(this, InitialProperties));
			}
		}
    #endregion
    }
}
