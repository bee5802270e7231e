using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Locations;
using CALVAVO.Model.Property.Selections;

namespace CALVAVO.Model.VirtualStatusOutputs
{
    /// <summary>
    /// A virtual status output element that indicates the safety output is braking.
    /// NOTE: Used by the tester in order to connect inputs and outputs to test output delays.
    /// </summary>
    public class OutputDelayInProgress : Element.VirtualStatusOutput
    {
        /// <summary>
        /// One owner is shared by the descriptor and every instance of this type. It is filled
        /// once, in the static constructor.
        /// </summary>
        private static readonly CALVAVO.Model.Property.Owner _FamilyProperties;

        /// <summary>Output-Delay-specific family descriptor</summary>
        public static readonly Descriptor FamilyDescriptor;

        static OutputDelayInProgress()
        {
            // This must be assigned before the descriptor is built, because the descriptor passes
            // OutputDelayInProgress._FamilyProperties to its base. Swapping these lines would hand
            // it null.
            _FamilyProperties = new CALVAVO.Model.Property.Owner();
			FamilyDescriptor = new OutputDelayInProgress.Descriptor();
            _FamilyProperties.AddProperty(new ProfinetLocation());
            _FamilyProperties.AddProperty(new EthercatLocation());
            _FamilyProperties.AddProperty(new VirtualStatusOutputNumber());
            // This is the same SafetyOutput selection that TrackOutput uses. Beyond their names,
            // the two types differ only in element type.
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Selections.SafetyOutput());
        }

		/// <summary>
		/// Constructs a output delay instance.
		/// </summary>
		/// <param name="descriptor">The element descriptor used to construct this element</param>
		/// <param name="initialProperties">The initial properties of the element</param>
		public OutputDelayInProgress(Descriptor descriptor, CALVAVO.Model.Property.Owner initialProperties) : base(descriptor.ElementType, initialProperties)
        {
            // No operation
        }

        #region Descriptor

        /// <summary>An output-delay-specific element descriptor</summary>
        public class Descriptor : VirtualElementDescriptor
		{
			/// <summary>
			/// Constructs an element descriptor
			/// </summary>
			public Descriptor()
				: base(CategoryType.VIRTUAL_STATUS_OUTPUT, ElementType.STATUS_OUTPUT_OUTPUT_DELAY_IN_PROGRESS, OutputDelayInProgress._FamilyProperties)
			{
				// No operation
			}

			/// <summary>
			/// A factory method used to create a output delay status output element instance.
			/// </summary>
			/// <param name="InitialProperties">The initial properties of the element</param>
			/// <returns>The output delay instance</returns>
			public override Element.VirtualStatusOutput CreateOutput(Owner InitialProperties)
			{
				// Each call returns a new status output built from the caller's properties.
				return (new OutputDelayInProgress(this, InitialProperties));
			}
		}
    #endregion
    }
}
