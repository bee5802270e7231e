using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Locations;
using CALVAVO.Model.Property.Selections;

namespace CALVAVO.Model.VirtualStatusOutputs
{
    /// <summary>
    /// A virtual status output element that represents a virtual track output.
    /// </summary>
    public class TrackOutput : Element.VirtualStatusOutput
    {
		/// <summary>
		/// One owner is shared by the descriptor and every track output instance. It is filled
		/// once, in the static constructor.
		/// </summary>
		private static readonly CALVAVO.Model.Property.Owner _FamilyProperties;

        /// <summary>Track-Output-specific family descriptor</summary>
        public static readonly Descriptor FamilyDescriptor;

        static TrackOutput()
		{
			// This must precede the descriptor construction, because TrackOutput.Descriptor passes
			// TrackOutput._FamilyProperties to its base. Reversing the lines would pass null.
			_FamilyProperties = new CALVAVO.Model.Property.Owner();
			FamilyDescriptor = new TrackOutput.Descriptor();
            _FamilyProperties.AddProperty(new ProfinetLocation());
            _FamilyProperties.AddProperty(new EthercatLocation());
            _FamilyProperties.AddProperty(new VirtualStatusOutputNumber());
            // This is the same SafetyOutput selection that OutputDelayInProgress uses. The track
            // input types take an Input selection instead.
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Selections.SafetyOutput());
        }

		/// <summary>
		/// Constructs a track output instance.
		/// </summary>
		/// <param name="descriptor">The element descriptor used to construct this element</param>
		/// <param name="initialProperties">The initial properties of the element</param>
		public TrackOutput(Descriptor descriptor, CALVAVO.Model.Property.Owner initialProperties) : base(descriptor.ElementType, initialProperties)
        {
            // No operation
        }

        #region Descriptor

        /// <summary>A track-output-specific element descriptor</summary>
        public class Descriptor : VirtualElementDescriptor
		{
			/// <summary>
			/// Constructs an element descriptor
			/// </summary>
			public Descriptor()
				: base(CategoryType.VIRTUAL_STATUS_OUTPUT, ElementType.STATUS_OUTPUT_TRACK_OUTPUT, TrackOutput._FamilyProperties)
			{
				// No operation
			}

			/// <summary>
			/// A factory method used to create a track Output status output element instance.
			/// </summary>
			/// <param name="InitialProperties">The initial properties of the element</param>
			/// <returns>The track output instance</returns>
			public override Element.VirtualStatusOutput CreateOutput(Owner InitialProperties)
			{
				// Each call returns a new track output status output built from the caller's
				// properties.
				return (new TrackOutput(this, InitialProperties));
			}
		}
    #endregion
    }
}
