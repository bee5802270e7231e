using CALVAVO.Model.NonSafetyInput;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Locations;
using CALVAVO.Model.Property.Selections;
using CALVAVO.Model.Property.TextStrings;

namespace CALVAVO.Model.VirtualNonSafetyInput
{
	/// <summary>Represents a virtual cancel-off-delay</summary>
	public class VirtualCancelOffDelay : Element.VirtualNonSafetyInput, ICancelOffDelay
	{
		/// <summary>
		/// One owner is shared by the descriptor and every cancel-off-delay instance. It is filled
		/// once, in the static constructor.
		/// </summary>
		private static readonly CALVAVO.Model.Property.Owner _FamilyProperties;

		/// <summary>Cancel-off-delay-specific family descriptor</summary>
		public static readonly Descriptor FamilyDescriptor;

		static VirtualCancelOffDelay()
		{
			// This must come before the descriptor is built. The Descriptor constructor passes
			// _FamilyProperties to its base, and swapping these two lines would hand it null. The
			// properties themselves are added only after the descriptor exists.
			_FamilyProperties = new CALVAVO.Model.Property.Owner();
			FamilyDescriptor = new VirtualCancelOffDelay.Descriptor();
			_FamilyProperties.AddProperty(new Name("VCD", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
			_FamilyProperties.AddProperty(new OutputNodePrimary(1, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
			// The two reset-type inputs, this one and VirtualManualReset, take
			// VirtualResetBitIndex. VirtualMuteEnable and VirtualOnOff take VirtualInputBitIndex
			// instead.
			_FamilyProperties.AddProperty(new VirtualResetBitIndex());
			_FamilyProperties.AddProperty(new Master());
			_FamilyProperties.AddProperty(new References());
		}

		/// <summary>
		/// Constructs a cancel-off delay instance.
		/// </summary>
		/// <param name="descriptor">The element descriptor used to construct this element</param>
		/// <param name="initialProperties">The initial properties of the element</param>
		public VirtualCancelOffDelay(Descriptor descriptor, CALVAVO.Model.Property.Owner initialProperties) : base(descriptor.ElementType, initialProperties)
		{
			// No operation
		}

		/// <summary>
		/// A flag indicating whether actuation codes are required for this type of sensor.
		/// Returns true because each instance represents a real concept that can be
		/// assigned a real actuation code.
		/// </summary>
		public override bool RequiresActuationCode
		{
			// Among the four virtual non-safety inputs, true goes with the two that carry a
			// VirtualResetBitIndex.
			get { return true; }
		}

        #region Descriptor

        /// <summary>A cancel-off-delay-specific element descriptor</summary>
        new public class Descriptor : VirtualNonSafetyInputDescriptor
	    {
			/// <summary>
			/// Constructs a cancel-off-delay element descriptor
			/// </summary>
			public Descriptor()
				: base(CategoryType.VIRTUAL_NON_SAFETY_INPUT, ElementType.VIRTUAL_NON_SAFETY_INPUT_CANCEL_OFF_DELAY, _FamilyProperties)
			{
				// No operation
			}

			/// <summary>
			/// A factory method used to create a cancel-off-delay element (sensor)
			/// </summary>
			/// <param name="initialProperties">The initial properties</param>
			/// <returns>The cancel-off-delay element</returns>
			public override CALVAVO.Model.Element.VirtualNonSafetyInput Create(CALVAVO.Model.Property.Owner initialProperties)
			{
				// Each call builds a new element from the caller's properties. Passing this
				// supplies the nested Descriptor type that the constructor requires, which hides
				// the inherited Descriptor through the new modifier.
				return (new VirtualCancelOffDelay(this, initialProperties));
			}
        }
    #endregion    
  }
}
