using CALVAVO.Model.NonSafetyInput;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Locations;
using CALVAVO.Model.Property.Selections;
using CALVAVO.Model.Property.TextStrings;

namespace CALVAVO.Model.VirtualNonSafetyInput
{
	/// <summary>Represents a virtual on/off</summary>
	public class VirtualOnOff : Element.VirtualNonSafetyInput, IOnOff
	{
		/// <summary>
		/// One owner is shared by the descriptor and every on/off instance. It is filled once, in
		/// the static constructor.
		/// </summary>
		private static readonly CALVAVO.Model.Property.Owner _FamilyProperties;

		/// <summary>OnOff-specific family descriptor</summary>
		public static readonly Descriptor FamilyDescriptor;

		static VirtualOnOff()
		{
			// This must be assigned before the descriptor is built. The Descriptor constructor
			// hands VirtualOnOff._FamilyProperties to its base, so swapping these lines would pass
			// null. Properties are added afterwards.
			_FamilyProperties = new CALVAVO.Model.Property.Owner();
			FamilyDescriptor = new VirtualOnOff.Descriptor();
			_FamilyProperties.AddProperty(new Name("VON", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
			_FamilyProperties.AddProperty(new OutputNodePrimary(1, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
			// This is the same property set as VirtualMuteEnable, including the input bit index.
			// The two differ in default name and element type.
			_FamilyProperties.AddProperty(new VirtualInputBitIndex());
			_FamilyProperties.AddProperty(new Master());
			_FamilyProperties.AddProperty(new References());
		}

		/// <summary>
		/// Constructs an on/off instance.
		/// </summary>
		/// <param name="descriptor">The element descriptor used to construct this element</param>
		/// <param name="initialProperties">The initial properties of the element</param>
		public VirtualOnOff(Descriptor descriptor, CALVAVO.Model.Property.Owner initialProperties) : base(descriptor.ElementType, initialProperties)
		{
			// No operation
		}

		/// <summary>
		/// A flag indicating whether actuation codes are required for this type of sensor.
		/// Returns false because on/off does not generate an actuation code but is
		/// created and used as a link to an existing hardware-specific on/off.
		/// </summary>
		public override bool RequiresActuationCode
		{
			// This is false, like VirtualMuteEnable; both use VirtualInputBitIndex, not the reset
			// index.
			get { return false; }
		}

        #region Descriptor

        /// <summary>An on/off-specific element descriptor</summary>
        new public class Descriptor : VirtualNonSafetyInputDescriptor
	    {
			/// <summary>
			/// Constructs an on/off element descriptor
			/// </summary>
			public Descriptor()
				: base(CategoryType.VIRTUAL_NON_SAFETY_INPUT, ElementType.VIRTUAL_NON_SAFETY_INPUT_ON_OFF, VirtualOnOff._FamilyProperties)
			{
				// No operation
			}

			/// <summary>
			/// A factory method used to create an on/off element (sensor)
			/// </summary>
			/// <param name="initialProperties">The initial properties</param>
			/// <returns>The on/off element</returns>
			public override CALVAVO.Model.Element.VirtualNonSafetyInput Create(CALVAVO.Model.Property.Owner initialProperties)
			{
				// Each call returns a new element. this supplies the nested Descriptor type the
				// constructor requires.
				return (new VirtualOnOff(this, initialProperties));
			}
        }
    #endregion    
  }
}
