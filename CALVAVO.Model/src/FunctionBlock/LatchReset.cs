/*
 * Defines the latch-reset function block. A nested descriptor pairs its element type with one
 * shared family property template and builds instances through CreateBlock. The static constructor
 * fills that template once with a default name, a power-up mode, one primary input, one
 * latch-reset input, an optional reset-enable input, a primary output and location properties.
 * Each block spans three grid rows.
 */
using CALVAVO.Common;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Functional;

namespace CALVAVO.Model.FunctionBlock
{
	public class LatchReset : Element.FunctionBlock
	{
		public class Descriptor : BlockElementDescriptor
		{
			public Descriptor()
				:
				base(CategoryType.FUNCTION_BLOCK, ElementType.FUNCTION_BLOCK_LATCH_RESET, _FamilyProperties)
			{ }

			public override Block CreateBlock(Owner InitialProperties)
			{
				return new LatchReset(this, InitialProperties);
			}
		}

		/// <summary>
		/// Must stay declared above FamilyDescriptor: static field initializers run in textual
		/// order, so the descriptor receives this Owner instead of null, and the static constructor
		/// fills it afterwards.
		/// </summary>
		private static readonly Owner _FamilyProperties = new Owner();

		public static readonly Descriptor FamilyDescriptor = new Descriptor();

		static LatchReset()
		{
			_FamilyProperties.AddProperty(
				new Property.TextStrings.Name(
					"LR",
					1,
					Constants.MAXIMUM_ELEMENT_NAME_LENGTH
				)
			);

			_FamilyProperties.AddProperty(new Property.Enumerations.PowerUpMode());

			_FamilyProperties.AddProperty(new Property.InputNodePrimary(1, // Min
																		  1, // Max
																		  false, // AllowExpandable
																		  false)); // configureable 

			_FamilyProperties.AddProperty(new Property.InputNodeLatchReset(1, 1, false));
			_FamilyProperties.AddProperty(new Property.InputNodeResetEnable(0, 1, true));

			_FamilyProperties.AddProperty(new Property.OutputNodePrimary(1, // Min
																		   Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, // Max
																		   false, // AllowExpandable
																		   false)); // configureable 

			_FamilyProperties.AddProperty(new Property.Locations.Master());
			_FamilyProperties.AddProperty(new Property.Locations.References());
		}

		public LatchReset(Descriptor descriptor, Owner initialProperties)
			:
			base(descriptor.ElementType, 3, initialProperties)
		{ }
	}
}
