/*
 * Sets up the muting-sensor-pair safety input family: seven dual-channel and complementary
 * circuits, a property set and a descriptor that creates MutingSensorPair elements. The static
 * list and owner reach FamilyDescriptor during field initialization and are filled by the static
 * constructor. It is the only family here that passes explicit limits to its debounce properties
 * instead of using their parameterless constructors.
 */
using System.Collections.Generic;

using CALVAVO.Model.Property.Selections;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.TimeLimits;
using System;

namespace CALVAVO.Model.SafetyInput {
	public class MutingSensorPair : Element.SafetyInput {


		#region Descriptor

		private static readonly List<CircuitDefinition> _FamilyCircuits = new List<CircuitDefinition>();
		private static readonly CircuitGroup _FamilyCircuitGroup = new CircuitGroup(_FamilyCircuits);
		private static readonly Property.Owner _FamilyProperties = new Property.Owner();

		public static readonly Descriptor FamilyDescriptor = new Descriptor();

		public class Descriptor : PhysicalElementDescriptor {

			public Descriptor() :
				base(
					CategoryType.SAFETY_INPUT,
					ElementType.SAFETY_INPUT_MUTING_SENSOR_PAIR,
					_FamilyCircuitGroup,
					_FamilyProperties) { }

			public override Element.IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties) {
				return new MutingSensorPair(this, ParentModule, InitialProperties);
			}

		}


		static MutingSensorPair() {

			// No single-channel wiring is allowed, so the circuit default below must be a
			// dual-channel or complementary entry.
			_FamilyCircuits.Add(CircuitDefinition.DualChannel2Terminal);
			_FamilyCircuits.Add(CircuitDefinition.DualChannel3Terminal);
			_FamilyCircuits.Add(CircuitDefinition.DualChannel4Terminal);
			_FamilyCircuits.Add(CircuitDefinition.DualChannelPNPSwitch);
			_FamilyCircuits.Add(CircuitDefinition.Complimentary2Terminal);
			_FamilyCircuits.Add(CircuitDefinition.Complimentary3Terminal);
			_FamilyCircuits.Add(CircuitDefinition.ComplimentaryPNPSwitch);

			_FamilyProperties.AddProperty(new Property.TextStrings.Name("MSP", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
			_FamilyProperties.AddProperty(new Property.Selections.Module());
			// DualChannel4Terminal is the default and is among the seven entries above.
			_FamilyProperties.AddProperty(new Property.Circuit(_FamilyCircuitGroup, CircuitDefinition.DualChannel4Terminal));
			// TimeSpan(days, hours, minutes, seconds, milliseconds) makes these four values 6 ms,
			// 1.5 s, 50 ms and 1 ms.
			_FamilyProperties.AddProperty(new Property.TimeLimits.DebounceClosedOpen(new TimeSpan(0, 0, 0, 0, 6), new TimeSpan(0, 0, 0, 1, 500), new TimeSpan(0, 0, 0, 0, 50), new TimeSpan(0, 0, 0, 0, 1)));
			// The open-to-closed limit differs from the closed-to-open one only in its first
			// value: 10 ms instead of 6 ms. Each property holds its own set, so editing one leaves
			// the other unchanged.
			_FamilyProperties.AddProperty(new Property.TimeLimits.DebounceOpenClosed(new TimeSpan(0, 0, 0, 0, 10), new TimeSpan(0, 0, 0, 1, 500), new TimeSpan(0, 0, 0, 0, 50), new TimeSpan(0, 0, 0, 0, 1)));
			_FamilyProperties.AddProperty(new Property.OutputNodePrimary(1, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
			_FamilyProperties.AddProperty(new Property.Locations.Master());
			_FamilyProperties.AddProperty(new Property.Locations.References());

		}
		#endregion


		/// <summary>
		/// Takes its element type from the descriptor passed in by CreateElement.
		/// </summary>
		public MutingSensorPair(Descriptor descriptor, Module parentModule, Property.Owner initialProperties) :
			base(descriptor.ElementType, parentModule, initialProperties) { }


	}

}
