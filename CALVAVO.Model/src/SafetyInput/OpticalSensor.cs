/*
 * Sets up the optical-sensor safety input family and a descriptor that creates OpticalSensor
 * elements. The static circuit list and property owner are handed to FamilyDescriptor while still
 * empty and filled by the static constructor. C# runs that constructor before FamilyDescriptor is
 * first read. Its circuit list and property list match ProtectiveStop's; only the name seed and
 * the default circuit differ.
 */
using System.Collections.Generic;

using CALVAVO.Model.Property.Selections;

namespace CALVAVO.Model.SafetyInput {
	public class OpticalSensor : Element.SafetyInput {


		#region Descriptor

		private static readonly List<CircuitDefinition> _FamilyCircuits = new List<CircuitDefinition>();
		private static readonly CircuitGroup _FamilyCircuitGroup = new CircuitGroup(_FamilyCircuits);
		private static readonly Property.Owner _FamilyProperties = new Property.Owner();

		public static readonly Descriptor FamilyDescriptor = new Descriptor();

		public class Descriptor : PhysicalElementDescriptor {

			public Descriptor() :
				base(
					CategoryType.SAFETY_INPUT,
					ElementType.SAFETY_INPUT_OPTICAL_SENSOR,
					_FamilyCircuitGroup,
					_FamilyProperties) { }

			/// <summary>
			/// Passes this descriptor so the new element's type comes from it.
			/// </summary>
			public override Element.IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties) {
				return new OpticalSensor(this, ParentModule, InitialProperties);
			}

		}


		static OpticalSensor() {

			// Ten circuits: single-channel, dual-channel and complementary wirings, each in two-
			// or three-terminal or PNP-switch form.
			_FamilyCircuits.Add(CircuitDefinition.SingleChannel1Terminal);
			_FamilyCircuits.Add(CircuitDefinition.SingleChannel2Terminal);
			_FamilyCircuits.Add(CircuitDefinition.SingleChannelPNPSwitch);
			_FamilyCircuits.Add(CircuitDefinition.DualChannel2Terminal);
			_FamilyCircuits.Add(CircuitDefinition.DualChannel3Terminal);
			_FamilyCircuits.Add(CircuitDefinition.DualChannel4Terminal);
			_FamilyCircuits.Add(CircuitDefinition.DualChannelPNPSwitch);
			_FamilyCircuits.Add(CircuitDefinition.Complimentary2Terminal);
			_FamilyCircuits.Add(CircuitDefinition.Complimentary3Terminal);
			_FamilyCircuits.Add(CircuitDefinition.ComplimentaryPNPSwitch);

			// The name property is seeded with "OS" and given the bounds 1 and
			// Constants.MAXIMUM_ELEMENT_NAME_LENGTH.
			_FamilyProperties.AddProperty(new Property.TextStrings.Name("OS", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
			_FamilyProperties.AddProperty(new Property.Selections.Module());
			// The default here is DualChannelPNPSwitch, where ProtectiveStop, with the same list,
			// defaults to DualChannel4Terminal.
			_FamilyProperties.AddProperty(new Property.Circuit(_FamilyCircuitGroup, CircuitDefinition.DualChannelPNPSwitch));
			_FamilyProperties.AddProperty(new Property.Enumerations.Simultaneity());
			_FamilyProperties.AddProperty(new Property.TimeLimits.DebounceClosedOpen());
			_FamilyProperties.AddProperty(new Property.TimeLimits.DebounceOpenClosed());
			// Along with simultaneity and both debounce limits, this family registers
			// EnableStartupTest, as do GateSwitch and ProtectiveStop.
			_FamilyProperties.AddProperty(new Property.Booleans.EnableStartupTest());
			_FamilyProperties.AddProperty(new Property.OutputNodePrimary(1, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
			_FamilyProperties.AddProperty(new Property.Locations.Master());
			_FamilyProperties.AddProperty(new Property.Locations.References());

		}

		#endregion


		/// <summary>
		/// Forwards only ElementType to the base; the descriptor is not kept.
		/// </summary>
		public OpticalSensor(Descriptor descriptor, Module parentModule, Property.Owner initialProperties) :
			base(descriptor.ElementType, parentModule, initialProperties) { }


	}

}
