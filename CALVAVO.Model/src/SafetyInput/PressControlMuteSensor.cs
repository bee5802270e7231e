/*
 * Sets up the press-control mute-sensor safety input family and a descriptor that creates
 * PressControlMuteSensor elements. The static circuit list and property owner go into
 * FamilyDescriptor during field initialization and are filled by the static constructor. Its
 * circuits, property order and default circuit match FootPedal and PressControlSQS; only the name
 * seed and element type differ.
 */
using System.Collections.Generic;

using CALVAVO.Model.Property.Selections;

namespace CALVAVO.Model.SafetyInput {
	public class PressControlMuteSensor : Element.SafetyInput {


		#region Descriptor

		private static readonly List<CircuitDefinition> _FamilyCircuits = new List<CircuitDefinition>();
		private static readonly CircuitGroup _FamilyCircuitGroup = new CircuitGroup(_FamilyCircuits);
		private static readonly Property.Owner _FamilyProperties = new Property.Owner();

		public static readonly Descriptor FamilyDescriptor = new Descriptor();

		public class Descriptor : PhysicalElementDescriptor {

			public Descriptor() :
				base(
					CategoryType.SAFETY_INPUT,
					ElementType.SAFETY_INPUT_PRESS_CONTROL_MUTE_SENSOR,
					_FamilyCircuitGroup,
					_FamilyProperties) { }

			/// <summary>
			/// Hands this descriptor to the constructor, which takes the element type from it.
			/// </summary>
			public override Element.IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties) {
				return new PressControlMuteSensor(this, ParentModule, InitialProperties);
			}

		}


		static PressControlMuteSensor() {

			// Six circuits: single-channel, dual-channel and complementary wirings, each as a PNP
			// switch or a terminal form.
			_FamilyCircuits.Add(CircuitDefinition.SingleChannel1Terminal);
			_FamilyCircuits.Add(CircuitDefinition.SingleChannelPNPSwitch);
			_FamilyCircuits.Add(CircuitDefinition.DualChannel2Terminal);
			_FamilyCircuits.Add(CircuitDefinition.Complimentary2Terminal);
			_FamilyCircuits.Add(CircuitDefinition.DualChannelPNPSwitch);
			_FamilyCircuits.Add(CircuitDefinition.ComplimentaryPNPSwitch);

			// The name property is seeded with "PCMS"; the output node is registered ahead of the
			// two debounce limits.
			_FamilyProperties.AddProperty(new Property.TextStrings.Name("PCMS", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
			_FamilyProperties.AddProperty(new Property.Selections.Module());
			// DualChannel2Terminal is the default and is one of the six entries above.
			_FamilyProperties.AddProperty(new Property.Circuit(_FamilyCircuitGroup, CircuitDefinition.DualChannel2Terminal));
			_FamilyProperties.AddProperty(new Property.OutputNodePrimary(1, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
			_FamilyProperties.AddProperty(new Property.TimeLimits.DebounceClosedOpen());
			_FamilyProperties.AddProperty(new Property.TimeLimits.DebounceOpenClosed());
			_FamilyProperties.AddProperty(new Property.Locations.Master());
			_FamilyProperties.AddProperty(new Property.Locations.References());

		}

		#endregion


		/// <summary>
		/// Only the descriptor's ElementType reaches the base constructor.
		/// </summary>
		public PressControlMuteSensor(Descriptor descriptor, Module parentModule, Property.Owner initialProperties) :
			base(descriptor.ElementType, parentModule, initialProperties) { }


	}

}
