/*
 * Defines the muting function block on top of MutingBase, using the same descriptor and shared
 * static family template pattern as the other blocks. The static constructor fills the template
 * once. It adds muting and bypass-override modes, three time limits and a mute-on-power-up flag.
 * It also adds a required primary input and first mute pair, an optional second mute pair,
 * mute-enable and bypass inputs, and a primary output.
 */
using CALVAVO.Common;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Functional;

namespace CALVAVO.Model.FunctionBlock
{
	public class Muting : MutingBase
	{
		public class Descriptor : BlockElementDescriptor
		{
			public Descriptor()
				:
				base(CategoryType.FUNCTION_BLOCK, ElementType.FUNCTION_BLOCK_MUTING, _FamilyProperties)
			{ }

			public override Block CreateBlock(Owner InitialProperties)
			{
				return new Muting(this, InitialProperties);
			}
		}

		/// <summary>
		/// Kept above FamilyDescriptor because static field initializers run in order and the
		/// descriptor takes this Owner in its constructor.
		/// </summary>
		private static readonly Owner _FamilyProperties = new Owner();

		public static readonly Descriptor FamilyDescriptor = new Descriptor();

		static Muting()
		{
			_FamilyProperties.AddProperty(
				new Property.TextStrings.Name(
					"M",
					1,
					Constants.MAXIMUM_ELEMENT_NAME_LENGTH
				)
			);

			_FamilyProperties.AddProperty(new Property.Enumerations.MutingMode());
			_FamilyProperties.AddProperty(new Property.Enumerations.BypassOverrideMode());
			_FamilyProperties.AddProperty(new Property.TimeLimits.Muting());
			_FamilyProperties.AddProperty(new Property.TimeLimits.Bypass());
			_FamilyProperties.AddProperty(new Property.TimeLimits.MutingEndDelay());
			_FamilyProperties.AddProperty(new Property.Booleans.MuteOnPowerUp());

			_FamilyProperties.AddProperty(new Property.InputNodePrimary(1, // Min
																		  1, // Max
																		  false, // AllowExpandable
																		  false)); // configureable 

			_FamilyProperties.AddProperty(new Property.InputNodeMutePair1(1, // min
																			1, // max
																			false));   // expandable

			// A minimum of 0 makes the second mute pair optional, while the first pair above
			// requires exactly one connection.
			_FamilyProperties.AddProperty(new Property.InputNodeMutePair2(0, // Min
																			1)); // Max


			_FamilyProperties.AddProperty(new Property.InputNodeMuteEnable(0, 1));
			_FamilyProperties.AddProperty(new Property.InputNodeBypass(0, 1, true));

			_FamilyProperties.AddProperty(new Property.OutputNodePrimary(1, // Min
																		   Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, // Max
																		   false, // AllowExpandable
																		   false)); // configureable 

			_FamilyProperties.AddProperty(new Property.Locations.Master());
			_FamilyProperties.AddProperty(new Property.Locations.References());
		}

		/// <summary>
		/// Passes 4 as the grid row height; outside column 0, the page only starts such a block on
		/// a row that is a multiple of FUNCTIONAL_DIAGRAM_ROWS_PER_BLOCK.
		/// </summary>
		public Muting(Descriptor descriptor, Owner initialProperties)
			:
			base(descriptor.ElementType, 4, initialProperties)
		{ }
	}
}
