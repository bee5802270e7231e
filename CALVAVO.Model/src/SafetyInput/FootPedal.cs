/*
 * Sets up the foot-pedal safety input family and a descriptor that creates FootPedal elements. The
 * static circuit list and property owner are handed to FamilyDescriptor while still empty, during
 * static field initialization. The static constructor fills them before any static member can be
 * read. CreateElement passes the descriptor to the FootPedal constructor, which forwards only its
 * element type to the base.
 */
using System.Collections.Generic;

using CALVAVO.Model.Property.Selections;

namespace CALVAVO.Model.SafetyInput {
	public class FootPedal : Element.SafetyInput {


		#region Descriptor

		private static readonly List<CircuitDefinition> _FamilyCircuits = new List<CircuitDefinition>();
		private static readonly CircuitGroup _FamilyCircuitGroup = new CircuitGroup(_FamilyCircuits);
		private static readonly Property.Owner _FamilyProperties = new Property.Owner();

		public static readonly Descriptor FamilyDescriptor = new Descriptor();

		public class Descriptor : PhysicalElementDescriptor {

			public Descriptor() :
				base(
					CategoryType.SAFETY_INPUT,
					ElementType.SAFETY_INPUT_FOOT_PEDAL,
					_FamilyCircuitGroup,
					_FamilyProperties) { }

			public override Element.IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties) {
				return new FootPedal(this, ParentModule, InitialProperties);
			}

		}


		static FootPedal() {

			// Six circuits: single-channel, dual-channel and complementary wirings, each in a
			// two-terminal form and a PNP-switch form. The single-channel two-terminal form is
			// replaced by the one-terminal one.
			_FamilyCircuits.Add(CircuitDefinition.SingleChannel1Terminal);
			_FamilyCircuits.Add(CircuitDefinition.SingleChannelPNPSwitch);
			_FamilyCircuits.Add(CircuitDefinition.DualChannel2Terminal);
			_FamilyCircuits.Add(CircuitDefinition.Complimentary2Terminal);
			_FamilyCircuits.Add(CircuitDefinition.DualChannelPNPSwitch);
			_FamilyCircuits.Add(CircuitDefinition.ComplimentaryPNPSwitch);

			// The name property is seeded with "FS" and given the bounds 1 and
			// Constants.MAXIMUM_ELEMENT_NAME_LENGTH.
			_FamilyProperties.AddProperty(new Property.TextStrings.Name("FS", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
			_FamilyProperties.AddProperty(new Property.Selections.Module());
			// DualChannel2Terminal is the default and is one of the six entries above.
			_FamilyProperties.AddProperty(new Property.Circuit(_FamilyCircuitGroup, CircuitDefinition.DualChannel2Terminal));
			// Here the output node is registered before the two debounce limits, the reverse of
			// GateSwitch, OpticalSensor and ProtectiveStop.
			_FamilyProperties.AddProperty(new Property.OutputNodePrimary(1, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
			_FamilyProperties.AddProperty(new Property.TimeLimits.DebounceClosedOpen());
			_FamilyProperties.AddProperty(new Property.TimeLimits.DebounceOpenClosed());
			_FamilyProperties.AddProperty(new Property.Locations.Master());
			_FamilyProperties.AddProperty(new Property.Locations.References());

		}

		#endregion


		public FootPedal(Descriptor descriptor, Module parentModule, Property.Owner initialProperties) :
			base(descriptor.ElementType, parentModule, initialProperties) { }


	}

}
