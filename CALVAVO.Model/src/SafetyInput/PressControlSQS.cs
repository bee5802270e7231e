/*
 * Sets up the press-control SQS safety input family and a descriptor that creates PressControlSQS
 * elements. Its circuit list, default circuit and property order are identical to
 * PressControlMuteSensor's; only the name seed and element type differ. The static list and owner
 * are given to FamilyDescriptor while still empty and filled by the static constructor, which C#
 * runs before FamilyDescriptor is first read.
 */
using System.Collections.Generic;

using CALVAVO.Model.Property.Selections;

namespace CALVAVO.Model.SafetyInput {
	public class PressControlSQS : Element.SafetyInput {


		#region Descriptor

		private static readonly List<CircuitDefinition> _FamilyCircuits = new List<CircuitDefinition>();
		private static readonly CircuitGroup _FamilyCircuitGroup = new CircuitGroup(_FamilyCircuits);
		private static readonly Property.Owner _FamilyProperties = new Property.Owner();

		public static readonly Descriptor FamilyDescriptor = new Descriptor();

		public class Descriptor : PhysicalElementDescriptor {

			public Descriptor() :
				base(
					CategoryType.SAFETY_INPUT,
					ElementType.SAFETY_INPUT_PRESS_CONTROL_SQS,
					_FamilyCircuitGroup,
					_FamilyProperties) { }

			/// <summary>
			/// Passes this descriptor so the element's type is read from it.
			/// </summary>
			public override Element.IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties) {
				return new PressControlSQS(this, ParentModule, InitialProperties);
			}

		}

		/// <summary>
		/// Adds the same six single-channel, dual-channel and complementary wirings as FootPedal
		/// and PressControlMuteSensor.
		/// </summary>
		static PressControlSQS() {

			_FamilyCircuits.Add(CircuitDefinition.SingleChannel1Terminal);
			_FamilyCircuits.Add(CircuitDefinition.SingleChannelPNPSwitch);
			_FamilyCircuits.Add(CircuitDefinition.DualChannel2Terminal);
			_FamilyCircuits.Add(CircuitDefinition.Complimentary2Terminal);
			_FamilyCircuits.Add(CircuitDefinition.DualChannelPNPSwitch);
			_FamilyCircuits.Add(CircuitDefinition.ComplimentaryPNPSwitch);

			// The name property is seeded with "SQS" and given the bounds 1 and
			// Constants.MAXIMUM_ELEMENT_NAME_LENGTH.
			_FamilyProperties.AddProperty(new Property.TextStrings.Name("SQS", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
			_FamilyProperties.AddProperty(new Property.Selections.Module());
			// The default, DualChannel2Terminal, is among the six entries above.
			_FamilyProperties.AddProperty(new Property.Circuit(_FamilyCircuitGroup, CircuitDefinition.DualChannel2Terminal));
			_FamilyProperties.AddProperty(new Property.OutputNodePrimary(1, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
			_FamilyProperties.AddProperty(new Property.TimeLimits.DebounceClosedOpen());
			_FamilyProperties.AddProperty(new Property.TimeLimits.DebounceOpenClosed());
			_FamilyProperties.AddProperty(new Property.Locations.Master());
			_FamilyProperties.AddProperty(new Property.Locations.References());

		}

		#endregion


		/// <summary>
		/// Forwards only ElementType to the base; the descriptor itself is not stored.
		/// </summary>
		public PressControlSQS(Descriptor descriptor, Module parentModule, Property.Owner initialProperties) :
			base(descriptor.ElementType, parentModule, initialProperties) { }


	}

}
