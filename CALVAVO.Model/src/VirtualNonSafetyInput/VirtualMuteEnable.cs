using CALVAVO.Model.NonSafetyInput;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Locations;
using CALVAVO.Model.Property.Selections;
using CALVAVO.Model.Property.TextStrings;

namespace CALVAVO.Model.VirtualNonSafetyInput
{
	/// <summary>Represents a virtual mute enable</summary>
	public class VirtualMuteEnable : Element.VirtualNonSafetyInput, IMuteEnable
	{
		/// <summary>
		/// One owner is shared by the descriptor and every mute-enable instance. It is filled once,
		/// in the static constructor.
		/// </summary>
		private static readonly CALVAVO.Model.Property.Owner _FamilyProperties;

		/// <summary>MuteEnable-specific family descriptor</summary>
		public static readonly Descriptor FamilyDescriptor;

		static VirtualMuteEnable()
		{
			// This must be created before the descriptor on the next line. The Descriptor
			// constructor passes _FamilyProperties to its base, and reversing the two lines would
			// pass null. The properties are added afterwards.
			_FamilyProperties = new CALVAVO.Model.Property.Owner();
			FamilyDescriptor = new VirtualMuteEnable.Descriptor();
			_FamilyProperties.AddProperty(new Name("VME", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
			_FamilyProperties.AddProperty(new OutputNodePrimary(1, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
			// This input takes an input bit index, as VirtualOnOff does, while the two reset-type
			// inputs take VirtualResetBitIndex.
			_FamilyProperties.AddProperty(new VirtualInputBitIndex());
			_FamilyProperties.AddProperty(new Master());
			_FamilyProperties.AddProperty(new References());
		}

		/// <summary>
		/// Constructs a mute-enable instance.
		/// </summary>
		/// <param name="descriptor">The element descriptor used to construct this element</param>
		/// <param name="initialProperties">The initial properties of the element</param>
		public VirtualMuteEnable(Descriptor descriptor, CALVAVO.Model.Property.Owner initialProperties) : base(descriptor.ElementType, initialProperties)
		{
			// No operation
		}

		/// <summary>
		/// A flag indicating whether actuation codes are required for this type of sensor.
		/// Returns false because mute enable does not generate an actuation code but is
		/// created and used as a link to an existing hardware-specific mute enable.
		/// </summary>
		public override bool RequiresActuationCode
		{
			// This stays paired with VirtualInputBitIndex above. The two virtual inputs that
			// return true both carry VirtualResetBitIndex instead.
			get { return false; }
		}

        #region Descriptor

        /// <summary>A mute-enable-specific element descriptor</summary>
        new public class Descriptor : VirtualNonSafetyInputDescriptor
	    {
			/// <summary>
			/// Constructs a mute-enable element descriptor
			/// </summary>
			public Descriptor()
				: base(CategoryType.VIRTUAL_NON_SAFETY_INPUT, ElementType.VIRTUAL_NON_SAFETY_INPUT_MUTE_ENABLE, _FamilyProperties)
			{
				// No operation
			}

			/// <summary>
			/// A factory method used to create a mute-enable element (sensor)
			/// </summary>
			/// <param name="initialProperties">The initial properties</param>
			/// <returns>The mute-enable element</returns>
			public override CALVAVO.Model.Element.VirtualNonSafetyInput Create(CALVAVO.Model.Property.Owner initialProperties)
			{
				// Each call returns a new element built from the caller's properties, with this as
				// the nested Descriptor that hides the inherited one.
				return (new VirtualMuteEnable(this, initialProperties));
			}
        }
    #endregion    
  }
}
