using System.Linq;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Selections;

namespace CALVAVO.Model.VirtualStatusOutputs
{
	/// <summary>
	/// Implements a virtual element in the CALVAVO's outputs category
	/// representing the 3rd and 4th connetions for track output fault
	/// status of the track output outputs on the device.
	/// </summary>
	public class TrackOutputFaultAll : VirtualStatusOutput
	{
		/// <summary>
		/// This Owner is shared by every TrackOutputFaultAll; mutating it affects all instances
		/// created afterwards.
		/// </summary>
		private static readonly Owner _FamilyProperties;
		public new static readonly Descriptor FamilyDescriptor;

		/// <summary>
		/// Shared class constructor.  Defined the family wide properties and instantiates the descriptor
		/// object for this element.
		/// </summary>
		static TrackOutputFaultAll()
		{
			_FamilyProperties = new Owner();
			// The descriptor takes the Owner reference now, and the properties added below are
			// still seen by it.
			FamilyDescriptor = new Descriptor();

			// Add properties to the family properties object
			_FamilyProperties.AddProperty(new Property.Selections.ProfinetLocation());
			// This family has no SafetyOutput property, unlike TrackOutputFault and
			// TrackOutputLogicalState.
			_FamilyProperties.AddProperty(new Property.Selections.EthercatLocation());
			// Show the output number in this element.
			_FamilyProperties.AddProperty(new Property.Selections.VirtualStatusOutputNumber());
		}//TrackOutputFaultAll

		/// <summary>
		/// Constructor called by the Descriptor base class create function to 
		/// produce a new VirtualStatusOutput object.  The elements enum value is
		/// passed in the Descriptor as the first parameter to the constructor.  The
		/// base constructor patches in the family properties and the InitialProperties
		/// over this property object to define all of the properties that will be associated with
		/// this element instance.  The derived objects will simply use this object.
		/// </summary>
		public TrackOutputFaultAll(Descriptor descriptor, Owner initialProperties)
			: base(descriptor.ElementType, initialProperties)
		{
		}//TrackFaultOutput

		/// <summary>
		/// Subclass of VirtualElementDescriptor used to generate this element when necessary.
		/// </summary>
		public new class Descriptor : VirtualElementDescriptor
		{
			/// <summary>
			/// Constructor uses the CategoryType.VIRTUAL_STATUS_OUTPUT to place this element in the virtual
			/// outputs section in the setup tab, passes in the ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT_ALL to distinguish
			/// this element and passes the family property object found above.
			/// </summary>
			public Descriptor()
				: base(CategoryType.VIRTUAL_STATUS_OUTPUT, ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT_ALL, _FamilyProperties)
			{
			}//Descriptor

			/// <summary>
			/// Simply returns a new electrical track fault output.
			/// </summary>
			/// <param name="InitialProperties">Initial properties of the output as read from the configuration files or UI.</param>
			/// <returns>A fully initialized electrical track fault output.</returns>
			public override VirtualStatusOutput CreateOutput(Owner InitialProperties)
			{
				// A new instance is built on each call; the descriptor itself holds no per-output
				// state.
				return new TrackOutputFaultAll(this, InitialProperties);
			}//CreatOutput
		}//Descriptor
	}//TrackOutputFaultAll
}
