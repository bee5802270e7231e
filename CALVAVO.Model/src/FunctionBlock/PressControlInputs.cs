/*
 * Defines the press-inputs function block that feeds a press control. Its static template has the
 * default name PI, optional PIP and mutable-safety inputs, a primary output and locations, and the
 * nested descriptor creates instances from it. Each instance can hold a reference to its
 * PressControl parent.
 */
using CALVAVO.Common;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Functional;

namespace CALVAVO.Model.FunctionBlock
{
	public class PressControlInputs : Element.FunctionBlock
	{
		public class Descriptor : BlockElementDescriptor
		{
			public Descriptor()
				:
				base(CategoryType.FUNCTION_BLOCK, ElementType.FUNCTION_BLOCK_PRESS_CONTROL_INPUTS, _FamilyProperties)
			{ }

			public override Block CreateBlock(Owner InitialProperties)
			{
				return new PressControlInputs(this, InitialProperties);
			}
		}

		private static readonly Owner _FamilyProperties = new Owner();

		public static readonly Descriptor FamilyDescriptor = new Descriptor();

		static PressControlInputs()
		{
			_FamilyProperties.AddProperty(
				new Property.TextStrings.Name(
					"PI",
					1,
					Constants.MAXIMUM_ELEMENT_NAME_LENGTH
				)
			);

			_FamilyProperties.AddProperty(new Property.InputNodePressControlPIP(0, 1, true));
			_FamilyProperties.AddProperty(new Property.InputNodePressControlMutableSafety(0, 1, true));

			_FamilyProperties.AddProperty(new Property.OutputNodePrimary(1, // Min
																		   Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, // Max
																		   false, // AllowExpandable
																		   false)); // configureable 

			_FamilyProperties.AddProperty(new Property.Locations.Master());
			_FamilyProperties.AddProperty(new Property.Locations.References());
		}
        /// <summary>
        /// Back-reference to the owning PressControl; the forward link is that block's
        /// PressInputsFunctionBlock, which is set separately.
        /// </summary>
        public PressControl ParentFunctionBlock { get; set; }
        private static bool NotExpandable { get; set; }
        /// <summary>
        /// Four grid rows, like PressControl itself.
        /// </summary>
        public PressControlInputs(Descriptor descriptor, Owner initialProperties)
			:
			base(descriptor.ElementType, 4, initialProperties)
		{ }
	}
}
