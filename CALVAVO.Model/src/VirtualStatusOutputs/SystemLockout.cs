using System.Linq;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Selections;


namespace CALVAVO.Model.VirtualStatusOutputs
{
	/// <summary>
	/// Virtual status output for the system lockout state; it carries only the location and output
	/// number properties.
	/// </summary>
	public class SystemLockout : VirtualStatusOutput
	{
		private static readonly Owner _FamilyProperties;
		/// <summary>
		/// Hides the base FamilyDescriptor so each subclass exposes its own descriptor instance.
		/// </summary>
		public new static readonly Descriptor FamilyDescriptor;

		/// <summary>
		/// Shared class constructor.  Defined the family wide properties and instantiates the descriptor
		/// object for this element.
		/// </summary>
		static SystemLockout()
		{
			_FamilyProperties = new Owner();
			// Built before the properties are added; the descriptor keeps the Owner reference, so
			// later AddProperty calls still apply.
			FamilyDescriptor = new Descriptor();

			// Add properties to the family properties object
			_FamilyProperties.AddProperty(new ProfinetLocation());
			// SafetyOutput is not added for this family.
			_FamilyProperties.AddProperty(new EthercatLocation());
			// Show the output number in this element.
			_FamilyProperties.AddProperty(new VirtualStatusOutputNumber());
		}//SystemLockout

		/// <summary>
		/// Constructor called by the Descriptor base class create function to 
		/// produce a new VirtualStatusOutput object.  The elements enum value is
		/// passed in the Descriptor as the first parameter to the constructor.  The
		/// base constructor patches in the family properties and the InitialProperties
		/// over this property object to define all of the properties that will be associated with
		/// this element instance.  The derived objects will simply use this object.
		/// </summary>
		public SystemLockout(Descriptor descriptor, Owner initialProperties)
			: base(descriptor.ElementType, initialProperties)
		{
		}//SystemLockout

		/// <summary>
		/// Subclass of VirtualElementDescriptor used to generate this element when necessary.
		/// </summary>
		public new class Descriptor : VirtualElementDescriptor
		{
			/// <summary>
			/// Constructor uses the CategoryType.VIRTUAL_STATUS_OUTPUT to place this element in the virtual
			/// outputs section in the setup tab, passes in the ElementType.STATUS_OUTPUT_SYSTEM_LOCKOUT to distinguish
			/// this element and passes the family property object found above.
			/// </summary>
			public Descriptor() : base(CategoryType.VIRTUAL_STATUS_OUTPUT, ElementType.STATUS_OUTPUT_SYSTEM_LOCKOUT, _FamilyProperties)
			{
			}//Descriptor

			/// <summary>
			/// Simply returns a new system lockout virtual output.
			/// </summary>
			/// <param name="InitialProperties">Initial properties of the output as read from the configuration files or UI.</param>
			/// <returns>A fully initialized system lockout virtual status output.</returns>
			public override VirtualStatusOutput CreateOutput(Owner InitialProperties)
			{
				// A new element is created on every call from the given initial properties.
				return new SystemLockout(this, InitialProperties);
			}//CreatOutput
		}//Descriptor
	}//SystemLockoutOutput
}
