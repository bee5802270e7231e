/*
 * Sets up the protective-stop safety input family and a descriptor that creates ProtectiveStop
 * elements. Static field initializers build the list, group, owner and FamilyDescriptor in textual
 * order. The static constructor then fills the list and owner before any static member is read.
 * Its ten circuits and its property list match OpticalSensor's; the name seed and the default
 * circuit differ.
 */
using System.Collections.Generic;

using CALVAVO.Model.Property.Selections;

namespace CALVAVO.Model.SafetyInput {
	public class ProtectiveStop : Element.SafetyInput {


		#region Descriptor

		private static readonly List<CircuitDefinition> _FamilyCircuits = new List<CircuitDefinition>();
		private static readonly CircuitGroup _FamilyCircuitGroup = new CircuitGroup(_FamilyCircuits);
		private static readonly Property.Owner _FamilyProperties = new Property.Owner();

		public static readonly Descriptor FamilyDescriptor = new Descriptor();

		public class Descriptor : PhysicalElementDescriptor {

			public Descriptor() :
				base(
					CategoryType.SAFETY_INPUT,
					ElementType.SAFETY_INPUT_PROTECTIVE_STOP,
					_FamilyCircuitGroup,
					_FamilyProperties) { }

			/// <summary>
			/// Passes this descriptor so the new element takes its type from it.
			/// </summary>
			public override Element.IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties) {
				return new ProtectiveStop(this, ParentModule, InitialProperties);
			}

		}


		/// <summary>
		/// Ten circuits: single-channel, dual-channel and complementary wirings, each in two- or
		/// three-terminal or PNP-switch form. The dual-complementary wirings that GateSwitch allows
		/// are not included.
		/// </summary>
		static ProtectiveStop() {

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

			// The name property is seeded with "PS" and given the bounds 1 and
			// Constants.MAXIMUM_ELEMENT_NAME_LENGTH.
			_FamilyProperties.AddProperty(new Property.TextStrings.Name("PS", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
			_FamilyProperties.AddProperty(new Property.Selections.Module());
			// The default is DualChannel4Terminal, whereas OpticalSensor, with the same list,
			// defaults to DualChannelPNPSwitch.
			_FamilyProperties.AddProperty(new Property.Circuit(_FamilyCircuitGroup, CircuitDefinition.DualChannel4Terminal));
			_FamilyProperties.AddProperty(new Property.Enumerations.Simultaneity());
			_FamilyProperties.AddProperty(new Property.TimeLimits.DebounceClosedOpen());
			_FamilyProperties.AddProperty(new Property.TimeLimits.DebounceOpenClosed());
			// Registered together with simultaneity and both debounce limits, as in GateSwitch and
			// OpticalSensor.
			_FamilyProperties.AddProperty(new Property.Booleans.EnableStartupTest());
			_FamilyProperties.AddProperty(new Property.OutputNodePrimary(1, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
			_FamilyProperties.AddProperty(new Property.Locations.Master());
			_FamilyProperties.AddProperty(new Property.Locations.References());

		}
		#endregion


		/// <summary>
		/// Only the descriptor's ElementType reaches the base constructor.
		/// </summary>
		public ProtectiveStop(Descriptor descriptor, Module parentModule, Property.Owner initialProperties) :
			base(descriptor.ElementType, parentModule, initialProperties) { }


	}

}
