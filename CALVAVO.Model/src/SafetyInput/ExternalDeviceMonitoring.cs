/*
 * Sets up the external-device-monitoring safety input family: two allowed circuits, a property set
 * and a descriptor that creates ExternalDeviceMonitoring elements. The static list and owner are
 * given to FamilyDescriptor during field initialization and filled afterwards by the static
 * constructor. It is the only family in this folder with no debounce, simultaneity or startup-test
 * property.
 */
using System.Collections.Generic;

using CALVAVO.Model.Property.Selections;

namespace CALVAVO.Model.SafetyInput {
	public class ExternalDeviceMonitoring : Element.SafetyInput {


		#region Descriptor

		private static readonly List<CircuitDefinition> _FamilyCircuits = new List<CircuitDefinition>();
		private static readonly CircuitGroup _FamilyCircuitGroup = new CircuitGroup(_FamilyCircuits);
		private static readonly Property.Owner _FamilyProperties = new Property.Owner();

		public static readonly Descriptor FamilyDescriptor = new Descriptor();

		public class Descriptor : PhysicalElementDescriptor {

			public Descriptor() :
				base(
					CategoryType.SAFETY_INPUT,
					ElementType.SAFETY_INPUT_EXTERNAL_DEVICE_MONITORING,
					_FamilyCircuitGroup,
					_FamilyProperties) { }

			public override Element.IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties) {
				return new ExternalDeviceMonitoring(this, ParentModule, InitialProperties);
			}

		}


		static ExternalDeviceMonitoring() {

			// Only a single-channel one-terminal wiring and a dual-channel two-terminal wiring are
			// allowed.
			_FamilyCircuits.Add(CircuitDefinition.SingleChannel1Terminal);
			_FamilyCircuits.Add(CircuitDefinition.DualChannel2Terminal);

			_FamilyProperties.AddProperty(new Property.TextStrings.Name("EDM", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
			_FamilyProperties.AddProperty(new Property.Selections.Module());
			// The default circuit is the single-channel entry, unlike the dual-channel defaults of
			// the other families in this folder.
			_FamilyProperties.AddProperty(new Property.Circuit(_FamilyCircuitGroup, CircuitDefinition.SingleChannel1Terminal));
			_FamilyProperties.AddProperty(new Property.OutputNodePrimary(1, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
			_FamilyProperties.AddProperty(new Property.Locations.Master());
			_FamilyProperties.AddProperty(new Property.Locations.References());

		}

		#endregion


		/// <summary>
		/// Receives its element type from the descriptor that CreateElement passes in.
		/// </summary>
		public ExternalDeviceMonitoring(Descriptor descriptor, Module parentModule, Property.Owner initialProperties) :
			base(descriptor.ElementType, parentModule, initialProperties) { }


	}

}
