using CALVAVO.Model.NonSafetyInput;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Locations;
using CALVAVO.Model.Property.Selections;
using CALVAVO.Model.Property.TextStrings;

namespace CALVAVO.Model.VirtualNonSafetyInput
{
	/// <summary>Represents a virtual manual reset</summary>
	public class VirtualManualReset : Element.VirtualNonSafetyInput, IManualReset
	{
		/// <summary>
		/// One owner is shared by the descriptor and every manual-reset instance. It is filled
		/// once, in the static constructor.
		/// </summary>
		private static readonly CALVAVO.Model.Property.Owner _FamilyProperties;

		/// <summary>ManualReset-specific family descriptor</summary>
		public static readonly Descriptor FamilyDescriptor;

		 static VirtualManualReset()
        {
            // This must be assigned before the descriptor is built on the next line. The
            // Descriptor constructor hands VirtualManualReset._FamilyProperties to its base, so
            // reversing the order would pass null. Properties are added afterwards.
            _FamilyProperties = new CALVAVO.Model.Property.Owner();
			FamilyDescriptor = new VirtualManualReset.Descriptor();
            _FamilyProperties.AddProperty(new Name("VMR",1,Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            _FamilyProperties.AddProperty(new OutputNodePrimary(1,Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS,false, false));
            _FamilyProperties.AddProperty(new VirtualResetBitIndex());
			// Of the four virtual non-safety inputs, only the manual reset adds ResetOptions. It
			// otherwise matches VirtualCancelOffDelay, including the reset bit index.
			_FamilyProperties.AddProperty(new ResetOptions());
            _FamilyProperties.AddProperty(new Master());
            _FamilyProperties.AddProperty(new References());
        }

		/// <summary>
		/// Constructs a manual reset instance.
		/// </summary>
		/// <param name="descriptor">The element descriptor used to construct this element</param>
		/// <param name="initialProperties">The initial properties of the element</param>
		public VirtualManualReset(Descriptor descriptor, CALVAVO.Model.Property.Owner initialProperties) : base(descriptor.ElementType, initialProperties)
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

        /// <summary>A manual-reset-specific element descriptor</summary>
        new public class Descriptor : VirtualNonSafetyInputDescriptor
	    {
			/// <summary>
			/// Constructs a manual-reset element descriptor
			/// </summary>
			public Descriptor()
				: base(CategoryType.VIRTUAL_NON_SAFETY_INPUT, ElementType.VIRTUAL_NON_SAFETY_INPUT_MANUAL_RESET, VirtualManualReset._FamilyProperties)
			{
				// No operation
			}

			/// <summary>
			/// A factory method used to create a manual-reset element (sensor)
			/// </summary>
			/// <param name="initialProperties">The initial properties</param>
			/// <returns>The manual-reset element</returns>
			public override CALVAVO.Model.Element.VirtualNonSafetyInput Create(CALVAVO.Model.Property.Owner initialProperties)
			{
				// Each call returns a new element. this is the nested Descriptor, which hides the
				// inherited one and is the type the constructor demands.
				return (new VirtualManualReset(this, initialProperties));
			}
        }
    #endregion    
  }
}
