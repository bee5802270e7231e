/*
 * Defines a variant of the press-inputs block that adds SQS, foot pedal and mute sensor inputs and
 * a dual-pressure flag to the PIP and mutable-safety inputs. Its descriptor reports the same
 * element type, FUNCTION_BLOCK_PRESS_CONTROL_INPUTS, and the same default name PI as
 * PressControlInputs. The two variants are therefore told apart by class and property set, not by
 * ElementType. Instances can reference their parent PressControl and carry a
 * single-signal-initiation flag of their own.
 */
using CALVAVO.Common;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Functional;

namespace CALVAVO.Model.FunctionBlock
{
	public class PressControlInputsWithSQS : Element.FunctionBlock
	{
		public class Descriptor : BlockElementDescriptor
		{
			public Descriptor()
				:
				base(CategoryType.FUNCTION_BLOCK, ElementType.FUNCTION_BLOCK_PRESS_CONTROL_INPUTS, _FamilyProperties)
			{ }

			public override Block CreateBlock(Owner InitialProperties)
			{
				return new PressControlInputsWithSQS(this, InitialProperties);
			}
		}

		private static readonly Owner _FamilyProperties = new Owner();

		public static readonly Descriptor FamilyDescriptor = new Descriptor();

		static PressControlInputsWithSQS()
		{
			_FamilyProperties.AddProperty(
				new Property.TextStrings.Name(
					"PI",
					1,
					Constants.MAXIMUM_ELEMENT_NAME_LENGTH
				)
			);
			_FamilyProperties.AddProperty(new Property.InputNodePressControlPIP(0, 1, true));
			_FamilyProperties.AddProperty(new Property.InputNodePressControlSQS(0, 1, true));
			_FamilyProperties.AddProperty(new Property.InputNodePressControlFootPedal(0, 1));
			_FamilyProperties.AddProperty(new Property.InputNodePressControlMuteSensor(0, 1));
			_FamilyProperties.AddProperty(new Property.InputNodePressControlMutableSafety(0, 1, true));
			_FamilyProperties.AddProperty(new Property.Booleans.IsPressDualPressure());

			_FamilyProperties.AddProperty(new Property.OutputNodePrimary(1, // Min
																		   Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, // Max
																		   false, // AllowExpandable
																		   false)); // configureable 

			_FamilyProperties.AddProperty(new Property.Locations.Master());
			_FamilyProperties.AddProperty(new Property.Locations.References());
		}
        public PressControl ParentFunctionBlock { get; set; }
        private static bool NotExpandable { get; set; }
        /// <summary>
        /// A plain flag that callers set; it is not read from the parent's IsSingleSignalInitiation
        /// property here.
        /// </summary>
        public bool ParentFunctionSingleSignalInitiation { get; set; }
        public PressControlInputsWithSQS(Descriptor descriptor, Owner initialProperties)
			:
			base(descriptor.ElementType, 4, initialProperties)
		{ }
	}
}
