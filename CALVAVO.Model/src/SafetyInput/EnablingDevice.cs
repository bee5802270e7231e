/*
 * Sets up the enabling-device kind of safety input: a list of allowed circuit wirings, a set of
 * default properties, and a descriptor that builds EnablingDevice elements from them. The circuit
 * list, circuit group and property owner are static. They are shared by FamilyDescriptor and by
 * every element it creates. The static constructor fills them once. Callers reach the family
 * through FamilyDescriptor.CreateElement, which passes the descriptor itself to the EnablingDevice
 * constructor.
 */
using System.Collections.Generic;

using CALVAVO.Model.Property.Selections;

namespace CALVAVO.Model.SafetyInput {
	public class EnablingDevice : Element.SafetyInput {


		#region Descriptor

		/// <summary>
		/// Static field initializers run in textual order before the static constructor body. So
		/// the group, the owner and FamilyDescriptor are all built while this list is still empty.
		/// Moving FamilyDescriptor above these three fields would pass it nulls.
		/// </summary>
		private static readonly List<CircuitDefinition> _FamilyCircuits = new List<CircuitDefinition>();
		private static readonly CircuitGroup _FamilyCircuitGroup = new CircuitGroup(_FamilyCircuits);
		private static readonly Property.Owner _FamilyProperties = new Property.Owner();

		public static readonly Descriptor FamilyDescriptor = new Descriptor();

		public class Descriptor : PhysicalElementDescriptor {

			public Descriptor() :
				base(
					CategoryType.SAFETY_INPUT,
					ElementType.SAFETY_INPUT_ENABLING_DEVICE,
					_FamilyCircuitGroup,
					_FamilyProperties) { }

			/// <summary>
			/// Hands this descriptor to the constructor, so the new element takes its element type
			/// from it.
			/// </summary>
			public override Element.IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties) {
				return new EnablingDevice(this, ParentModule, InitialProperties);
			}

		}


		/// <summary>
		/// The class has an explicit static constructor, so C# runs this body before any static
		/// member such as FamilyDescriptor is read. It allows ten wirings, all dual-channel or
		/// complementary.
		/// </summary>
		static EnablingDevice() {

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

			_FamilyProperties.AddProperty(new Property.TextStrings.Name("ED", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
			_FamilyProperties.AddProperty(new Property.Selections.Module());
			// The default circuit, DualChannel4Terminal, is one of the ten entries added above.
			_FamilyProperties.AddProperty(new Property.Circuit(_FamilyCircuitGroup, CircuitDefinition.DualChannel4Terminal));
			_FamilyProperties.AddProperty(new Property.Enumerations.Simultaneity());
			_FamilyProperties.AddProperty(new Property.TimeLimits.DebounceClosedOpen());
			_FamilyProperties.AddProperty(new Property.TimeLimits.DebounceOpenClosed());
			_FamilyProperties.AddProperty(new Property.OutputNodePrimary(1, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
			_FamilyProperties.AddProperty(new Property.Locations.Master());
			_FamilyProperties.AddProperty(new Property.Locations.References());

		}

		#endregion


		/// <summary>
		/// Only the descriptor's ElementType reaches the base. The descriptor object itself is not
		/// stored here.
		/// </summary>
		public EnablingDevice(Descriptor descriptor, Module parentModule, Property.Owner initialProperties) :
			base(descriptor.ElementType, parentModule, initialProperties) { }


	}

}
