/*
 * Sets up the ISD device safety input family, which allows exactly one circuit, Isd2Terminal. Its
 * descriptor creates ISDDevice elements. As in the other families, the static list and owner are
 * handed to FamilyDescriptor while still empty and filled by the static constructor before any
 * static member can be read.
 */
using System.Collections.Generic;

using CALVAVO.Model.Property.Selections;

namespace CALVAVO.Model.SafetyInput {
	public class ISDDevice : Element.SafetyInput {


		#region Descriptor

		private static readonly List<CircuitDefinition> _FamilyCircuits = new List<CircuitDefinition>();
		private static readonly CircuitGroup _FamilyCircuitGroup = new CircuitGroup(_FamilyCircuits);
		private static readonly Property.Owner _FamilyProperties = new Property.Owner();

		public static readonly Descriptor FamilyDescriptor = new Descriptor();

		public class Descriptor : PhysicalElementDescriptor {

			public Descriptor() :
				base(
					CategoryType.SAFETY_INPUT,
					ElementType.SAFETY_INPUT_ISD_DEVICE,
					_FamilyCircuitGroup,
					_FamilyProperties) { }

			public override Element.IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties) {
				return new ISDDevice(this, ParentModule, InitialProperties);
			}

		}


		static ISDDevice() {

			// With a single entry, the circuit property's default below is also the only choice
			// the group offers.
			_FamilyCircuits.Add(CircuitDefinition.Isd2Terminal);

			// The name property is seeded with "DCD" and given the bounds 1 and
			// Constants.MAXIMUM_ELEMENT_NAME_LENGTH.
			_FamilyProperties.AddProperty(new Property.TextStrings.Name("DCD", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
			_FamilyProperties.AddProperty(new Property.Selections.Module());
			_FamilyProperties.AddProperty(new Property.Circuit(_FamilyCircuitGroup, CircuitDefinition.Isd2Terminal));
			_FamilyProperties.AddProperty(new Property.TimeLimits.DebounceClosedOpen());
			_FamilyProperties.AddProperty(new Property.TimeLimits.DebounceOpenClosed());
			// This family alone adds an ISDChannel property, built with the arguments 1 and 0.
			_FamilyProperties.AddProperty(new Property.ISDChannel(1, 0));
			_FamilyProperties.AddProperty(new Property.OutputNodePrimary(1, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
			_FamilyProperties.AddProperty(new Property.Locations.Master());
			_FamilyProperties.AddProperty(new Property.Locations.References());
		}

		#endregion


		/// <summary>
		/// Forwards only the descriptor's ElementType to the base constructor.
		/// </summary>
		public ISDDevice(Descriptor descriptor, Module parentModule, Property.Owner initialProperties) :
			base(descriptor.ElementType, parentModule, initialProperties) { }


	}

}
