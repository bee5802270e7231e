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
	public class TrackOutputFault : VirtualStatusOutput
	{
		/// <summary>
		/// The descriptor is built before the family properties are filled, so it shares this Owner
		/// by reference rather than a snapshot; the properties added below still reach it.
		/// </summary>
		private static readonly Owner _FamilyProperties;
		public new static readonly Descriptor FamilyDescriptor;

		/// <summary>
		/// Shared class constructor.  Defined the family wide properties and instantiates the descriptor
		/// object for this element.
		/// </summary>
		static TrackOutputFault()
		{
			_FamilyProperties = new Owner();
			// Static readonly fields are assigned in the static constructor, in declaration order,
			// before any instance is created through FamilyDescriptor.
			FamilyDescriptor = new Descriptor();

			// Add properties to the family properties object
			_FamilyProperties.AddProperty(new Property.Selections.ProfinetLocation());
			_FamilyProperties.AddProperty(new Property.Selections.EthercatLocation());
			// Show the output number in this element.
			_FamilyProperties.AddProperty(new Property.Selections.VirtualStatusOutputNumber());
			// SafetyOutput is part of this family's properties but not of the all-track fault
			// family.
			_FamilyProperties.AddProperty(new Property.Selections.SafetyOutput());
		}//TrackOutputFault

		/// <summary>
		/// Constructor called by the Descriptor base class create function to 
		/// produce a new VirtualStatusOutput object.  The elements enum value is
		/// passed in the Descriptor as the first parameter to the constructor.  The
		/// base constructor patches in the family properties and the InitialProperties
		/// over this property object to define all of the properties that will be associated with
		/// this element instance.  The derived objects will simply use this object.
		/// </summary>
		public TrackOutputFault(Descriptor descriptor, Owner initialProperties)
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
			/// outputs section in the setup tab, passes in the ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT to distinguish
			/// this element and passes the family property object found above.
			/// </summary>
			public Descriptor()
				: base(CategoryType.VIRTUAL_STATUS_OUTPUT, ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT, _FamilyProperties)
			{
			}//Descriptor

			/// <summary>
			/// Simply returns a new electrical track fault output.
			/// </summary>
			/// <param name="InitialProperties">Initial properties of the output as read from the configuration files or UI.</param>
			/// <returns>A fully initialized electrical track fault output.</returns>
			public override VirtualStatusOutput CreateOutput(Owner InitialProperties)
			{
				// Each call returns a new instance that carries the caller's initial properties
				// over the shared family properties.
				return new TrackOutputFault(this, InitialProperties);
			}//CreatOutput
		}//Descriptor
	}//TrackOutputFault
}
