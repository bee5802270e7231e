using System.Linq;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Selections;

namespace CALVAVO.Model.VirtualStatusOutputs
{
	/// <summary>
	/// Implements a virtual element in the CALVAVO's outputs category
	/// representing the 11-14 connetions for track output logical
	/// status of the track output outputs on the device.
	/// 
	/// This object used to be called Track Fault Output.
	/// </summary>
	public class TrackOutputLogicalState : VirtualStatusOutput
	{
		/// <summary>
		/// This Owner is shared across all TrackOutputLogicalState instances and is filled once by
		/// the static constructor.
		/// </summary>
		private static readonly Owner _FamilyProperties;
		public new static readonly Descriptor FamilyDescriptor;

		/// <summary>
		/// Shared class constructor.  Defined the family wide properties and instantiates the descriptor
		/// object for this element.
		/// </summary>
		static TrackOutputLogicalState()
		{
			_FamilyProperties = new Owner();
			// The descriptor is created before properties are added; it holds the same Owner
			// reference, so later additions are still visible to it.
			FamilyDescriptor = new Descriptor();

			// Add properties to the family properties object
			_FamilyProperties.AddProperty(new Property.Selections.ProfinetLocation());
			_FamilyProperties.AddProperty(new Property.Selections.EthercatLocation());
			// Show the output number in this element.
			_FamilyProperties.AddProperty(new Property.Selections.VirtualStatusOutputNumber());
			// SafetyOutput is added here as in TrackOutputFault, so both families expose the same
			// property set.
			_FamilyProperties.AddProperty(new Property.Selections.SafetyOutput());
		}//TrackOutputLogicalState

		/// <summary>
		/// Constructor called by the Descriptor base class create function to 
		/// produce a new VirtualStatusOutput object.  The elements enum value is
		/// passed in the Descriptor as the first parameter to the constructor.  The
		/// base constructor patches in the family properties and the InitialProperties
		/// over this property object to define all of the properties that will be associated with
		/// this element instance.  The derived objects will simply use this object.
		/// </summary>
		public TrackOutputLogicalState(Descriptor descriptor, Owner initialProperties)
			: base(descriptor.ElementType, initialProperties)
		{
		}//TrackOutputLogicalState

		/// <summary>
		/// Subclass of VirtualElementDescriptor used to generate this element when necessary.
		/// </summary>
		public new class Descriptor : VirtualElementDescriptor
		{
			/// <summary>
			/// Constructor uses the CategoryType.VIRTUAL_STATUS_OUTPUT to place this element in the virtual
			/// outputs section in the setup tab, passes in the ElementType.STATUS_OUTPUT_TRACK_OUTPUT_LOGICAL_STATE to distinguish
			/// this element and passes the family property object found above.
			/// </summary>
			public Descriptor()
				: base(CategoryType.VIRTUAL_STATUS_OUTPUT, ElementType.STATUS_OUTPUT_TRACK_OUTPUT_LOGICAL_STATE, _FamilyProperties)
			{
			}//Descriptor

			/// <summary>
			/// Simply returns a new track output logical state output.
			/// </summary>
			/// <param name="InitialProperties">Initial properties of the output as read from the configuration files or UI.</param>
			/// <returns>A fully initialized track output logical state output.</returns>
			public override VirtualStatusOutput CreateOutput(Owner InitialProperties)
			{
				// Returns a fresh element each call so that instances never share initial
				// properties.
				return new TrackOutputLogicalState(this, InitialProperties);
			}//CreatOutput
		}//Descriptor
	}//TrackOutputLogicalState
}
