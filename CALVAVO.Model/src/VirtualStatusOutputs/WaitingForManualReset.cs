using System.Linq;

namespace CALVAVO.Model.VirtualStatusOutputs
{
	using Element;
	using Model = Model.Property;
	using PropSel = Property.Selections;

	/// <summary>
	/// Implements an output that reflects the state of the Waiting on Manual Reset
	/// internal logic
	/// </summary>
	public class WaitingForManualReset : VirtualStatusOutput
	{
		/// <summary>
		/// Model here is an alias for CALVAVO.Model.Property set by the using directive above, not the
		/// namespace itself.
		/// </summary>
		private static readonly Model.Owner _FamilyProperties;
		public new static readonly Descriptor FamilyDescriptor;

		static WaitingForManualReset()
		{
			_FamilyProperties = new Model.Owner();
			// The descriptor receives the same Owner reference, so properties added after this
			// line still belong to it.
			FamilyDescriptor = new Descriptor();

			// Add properties to the family properties object
			_FamilyProperties.AddProperty(new PropSel.ProfinetLocation());
			_FamilyProperties.AddProperty(new PropSel.EthercatLocation());
			_FamilyProperties.AddProperty(new PropSel.VirtualStatusOutputNumber());
			// Only this family carries a ManualResetInput selection in addition to the common
			// location and number properties.
			_FamilyProperties.AddProperty(new PropSel.ManualResetInput());
		}//WaitingForManualReset

		public WaitingForManualReset(Descriptor descriptor, Model.Owner initialProperties)
			: base(descriptor.ElementType, initialProperties)
		{
		}//WaitingForManualReset

		/// <summary>
		/// Subclass of VirtualElementDescriptor used to generate this element when necessary.
		/// </summary>
		public new class Descriptor : VirtualElementDescriptor
		{
			/// <summary>
			/// Constructor uses the CategoryType.VIRTUAL_STATUS_OUTPUT to place this element in the virtual
			/// outputs section in the setup tab, passes in the ElementType.STATUS_OUTPUT_WAITING_FOR_MANUAL_RESET to distinguish
			/// this element and passes the family property object found above.
			/// </summary>
			public Descriptor() : base(CategoryType.VIRTUAL_STATUS_OUTPUT, ElementType.STATUS_OUTPUT_WAITING_FOR_MANUAL_RESET, _FamilyProperties)
			{
			}//Descriptor

			/// <summary>
			/// Simply returns a new waiting for manual reset virtual output.
			/// </summary>
			/// <param name="InitialProperties">Initial properties of the output as read from the configuration files or UI.</param>
			/// <returns>A fully initialized waiting for manual reset virtual status output.</returns>
			public override VirtualStatusOutput CreateOutput(Model.Owner InitialProperties)
			{
				// Builds a new instance for each call from the supplied initial properties.
				return new WaitingForManualReset(this, InitialProperties);
			}//CreatOutput
		}//Descriptor
	}//WaitingForManualReset
}
