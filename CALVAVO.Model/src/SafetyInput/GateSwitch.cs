/*
 * Sets up the gate-switch safety input family and a descriptor that creates GateSwitch elements.
 * With thirteen allowed circuits, it has the broadest list in this folder. The static list and
 * owner are passed into FamilyDescriptor during field initialization and populated afterwards by
 * the static constructor. C# runs that constructor before FamilyDescriptor can be read. The
 * property set is the fullest of the families: simultaneity, both debounce limits and
 * EnableStartupTest, alongside the name, module, circuit, output node and location properties.
 */
using System.Collections.Generic;

using CALVAVO.Model.Property.Selections;

namespace CALVAVO.Model.SafetyInput {
	public class GateSwitch : Element.SafetyInput {


		#region Descriptor

		/// <summary>
		/// Shared by every GateSwitch element. The static constructor adds to it, so it must be
		/// created before _FamilyCircuitGroup, which wraps it.
		/// </summary>
		private static readonly List<CircuitDefinition> _FamilyCircuits = new List<CircuitDefinition>();
		private static readonly CircuitGroup _FamilyCircuitGroup = new CircuitGroup(_FamilyCircuits);
		private static readonly Property.Owner _FamilyProperties = new Property.Owner();

		public static readonly Descriptor FamilyDescriptor = new Descriptor();

		public class Descriptor : PhysicalElementDescriptor {

			public Descriptor() :
				base(
					CategoryType.SAFETY_INPUT,
					ElementType.SAFETY_INPUT_GATE_SWITCH,
					_FamilyCircuitGroup,
					_FamilyProperties) { }

			/// <summary>
			/// Passes this descriptor so the element type is read from it rather than passed
			/// separately.
			/// </summary>
			public override Element.IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties) {
				return new GateSwitch(this, ParentModule, InitialProperties);
			}

		}


		/// <summary>
		/// Compared with the ten-entry list in OpticalSensor and ProtectiveStop, this list also
		/// allows the three dual-complementary wirings (four-terminal, five-terminal and PNP
		/// switch).
		/// </summary>
		static GateSwitch() {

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
			_FamilyCircuits.Add(CircuitDefinition.DualComplimentary4Terminal);
			_FamilyCircuits.Add(CircuitDefinition.DualComplimentary5Terminal);
			_FamilyCircuits.Add(CircuitDefinition.DualComplimentaryPNPSwitch);

			_FamilyProperties.AddProperty(new Property.TextStrings.Name("GS", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
			_FamilyProperties.AddProperty(new Property.Selections.Module());
			// The default, DualChannel4Terminal, is among the thirteen entries above.
			_FamilyProperties.AddProperty(new Property.Circuit(_FamilyCircuitGroup, CircuitDefinition.DualChannel4Terminal));
			_FamilyProperties.AddProperty(new Property.Enumerations.Simultaneity());
			_FamilyProperties.AddProperty(new Property.TimeLimits.DebounceClosedOpen());
			_FamilyProperties.AddProperty(new Property.TimeLimits.DebounceOpenClosed());
			// OpticalSensor and ProtectiveStop also register this property; EnablingDevice, which
			// shares the simultaneity and debounce properties, does not.
			_FamilyProperties.AddProperty(new Property.Booleans.EnableStartupTest());
			_FamilyProperties.AddProperty(new Property.OutputNodePrimary(1, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
			_FamilyProperties.AddProperty(new Property.Locations.Master());
			_FamilyProperties.AddProperty(new Property.Locations.References());

		}
		#endregion


		public GateSwitch(Descriptor descriptor, Module parentModule, Property.Owner initialProperties) :
			base(descriptor.ElementType, parentModule, initialProperties) { }


	}

}
