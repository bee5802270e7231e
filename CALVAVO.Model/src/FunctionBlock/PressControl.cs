/*
 * Defines the press control function block and its family template, which the static constructor
 * builds once and the nested descriptor hands to new blocks. The template holds an optional THC
 * input, required TOS, BOS, reset and ESRP inputs, optional mode and press-inputs nodes, four
 * output kinds, a closed-loop outputs property and inch timing limits. Each instance also carries
 * settable links to a page position, a Mode block and a press-inputs block, with their connection
 * states. PressControlInputs blocks hold the reverse link in ParentFunctionBlock.
 */
using System;
using System.Linq;
using CALVAVO.Common;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Functional;

namespace CALVAVO.Model.FunctionBlock
{
	public class PressControl : Element.FunctionBlock
	{
		public class Descriptor : BlockElementDescriptor
		{
			public Descriptor()
				:
				base(CategoryType.FUNCTION_BLOCK, ElementType.FUNCTION_BLOCK_PRESS_CONTROL, _FamilyProperties)
			{ }

			public override Block CreateBlock(Owner InitialProperties)
			{
				return new PressControl(this, InitialProperties);
			}
		}

		/// <summary>
		/// SetFunctionBlockLocation fills page, row and column together; Location is a separate
		/// GridPlacement that the method does not update.
		/// </summary>
		public Functional.Page FunctionBlockPage { get; set; }
		public int RowIndex { get; set; }
		public int ColumnIndex { get; set; }
		public ChildFunctionBlockConnectionState ModeConnected { get; set; }
		public Mode ModeFunctionBlock { get; set; }
		public ChildFunctionBlockConnectionState PressInputsConnected { get; set; }
		public CALVAVO.Model.Element.Block PressInputsFunctionBlock { get; set; }
		public Functional.GridPlacement Location { get; set; }
		/// <summary>
		/// Overwrites the three position properties in one call; nothing is checked against the
		/// page grid here.
		/// </summary>
		public void SetFunctionBlockLocation(Functional.Page page, int rowIndex, int columnIndex)
		{
			FunctionBlockPage = page;
			RowIndex = rowIndex;
			ColumnIndex = columnIndex;
		}

		/// <summary>
		/// Clears the output node AVM values held by this block's closed-loop outputs property,
		/// which it finds by PropertyType rather than by class.
		/// </summary>
		public void ClearPropertyValues()
		{
			// Searches this instance's properties, so the family template new blocks start from
			// stays as it is.
			var closedLoopProperty = (from property in Properties
									  where (property.Type == Model.PropertyType.CLOSED_LOOP_OUTPUTS)
									  select property).FirstOrDefault() as Model.Property.ClosedLoopOutputs;

			closedLoopProperty.ClearOutputNodeAVMValues();
		}

		private static readonly Owner _FamilyProperties = new Owner();

		public static readonly Descriptor FamilyDescriptor = new Descriptor();

		static PressControl()
		{
			_FamilyProperties.AddProperty(
				new Property.TextStrings.Name(
					"PC",
					1,
					Constants.MAXIMUM_ELEMENT_NAME_LENGTH
				)
			);

			_FamilyProperties.AddProperty(new Property.InputNodeTHC(0, 1, false));
			_FamilyProperties.AddProperty(new Property.InputNodePressControlTOS(1, 1));
			_FamilyProperties.AddProperty(new Property.InputNodePressControlBOS(1, 1));
			_FamilyProperties.AddProperty(new Property.InputNodeReset(1, 1, false));
			_FamilyProperties.AddProperty(new Property.InputNodeESRP(1, 1, false));
			_FamilyProperties.AddProperty(new Property.InputNodePressControlMode(0, 1, true));
			_FamilyProperties.AddProperty(new Property.InputNodePressControlInputs(0, 1, true));

			_FamilyProperties.AddProperty(new Property.OutputNodePrimary(1, // Min
																		   Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, // Max
																		   false, // AllowExpandable
																		   false)); // configureable
			_FamilyProperties.AddProperty(new Property.OutputNodeSecondary(1, // Min
																			 Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, // Max
																			 false, // AllowExpandable
																			 false)); // configureable
			// Unlike the primary and secondary outputs, the high and low outputs are created with
			// AllowExpandable true.
			_FamilyProperties.AddProperty(new Property.OutputNodeHigh(1, // Min
																		Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, // Max
																		true, // AllowExpandable
																		false)); // configureable
			_FamilyProperties.AddProperty(new Property.OutputNodeLow(1, // Min
																	   Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, // Max
																	   true, // AllowExpandable
																	   false)); // configureable

			_FamilyProperties.AddProperty(new Property.Booleans.ManualUpstrokeSetting());
			_FamilyProperties.AddProperty(new Property.Booleans.IsSingleSignalInitiation());
			// The only property in this template that gets an InitializeProperty call before it is
			// added.
			var clo = new Property.ClosedLoopOutputs();
			clo.InitializeProperty();
			_FamilyProperties.AddProperty(clo);

			_FamilyProperties.AddProperty(new Property.TimeLimits.InchPeriod());
			_FamilyProperties.AddProperty(new Property.TimeLimits.InchDutyCycle());

			_FamilyProperties.AddProperty(new Property.Locations.Master());
			_FamilyProperties.AddProperty(new Property.Locations.References());
		}

		/// <summary>
		/// Four grid rows, so outside column 0 the page places it only on a block-aligned row.
		/// </summary>
		public PressControl(Descriptor descriptor, Owner initialProperties)
			:
			base(descriptor.ElementType, 4, initialProperties)
		{ }
	}
}
