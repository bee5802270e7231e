/*
 * Defines a safety input element family that allows ten dual-channel and Complimentary circuit
 * definitions. The static constructor creates the circuit list, its group and a property owner,
 * and builds the public Descriptor from them. Only after that does it fill in the circuits and the
 * properties: name, module selection, circuit, simultaneity, both debounce directions, output node
 * and location properties. Elements are made through the Descriptor's CreateElement, which
 * forwards its element type, a parent module and initial properties to the base class.
 */
using System.Collections.Generic;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Enumerations;
using CALVAVO.Model.Property.Locations;
using CALVAVO.Model.Property.TextStrings;
using CALVAVO.Model.Property.TimeLimits;

namespace CALVAVO.Model.SafetyInput
{
    /// <summary>
    /// BypassSwitch is the safety input component.
    /// </summary>
    public class BypassSwitch : Element.SafetyInput
    {
        #region PRIVATE STATIC FIELDS

        private static readonly List<CircuitDefinition> _FamilyCircuits;
        private static readonly CircuitGroup _FamilyCircuitGroup;
        private static readonly Owner _FamilyProperties;

        #endregion PRIVATE STATIC FIELDS
        #region PUBLIC STATIC FIELDS

        public static readonly Descriptor FamilyDescriptor;

        #endregion PUBLIC STATIC FIELDS
        #region STATIC CONSTRUCTOR

        /// <summary>
        /// The Descriptor is created once the group and the owner are assigned, since its
        /// constructor reads them. Placing it earlier would pass null to the base descriptor.
        /// </summary>
        static BypassSwitch()
        {
            _FamilyCircuits = new List<CircuitDefinition>();
            _FamilyCircuitGroup = new CircuitGroup(_FamilyCircuits);

            _FamilyProperties = new Owner();

            FamilyDescriptor = new Descriptor();

            // Ten definitions are allowed. DualChannel4Terminal, the third one added, is the
            // definition passed to the Circuit property.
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

            _FamilyProperties.AddProperty(new Name("BP", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            _FamilyProperties.AddProperty(new Property.Selections.Module());
            _FamilyProperties.AddProperty(new Circuit(_FamilyCircuitGroup, CircuitDefinition.DualChannel4Terminal));
            // Simultaneity and the two debounce properties are built with parameterless
            // constructors, so their settings come from those classes rather than from values
            // here.
            _FamilyProperties.AddProperty(new Simultaneity());
            _FamilyProperties.AddProperty(new DebounceClosedOpen());
            _FamilyProperties.AddProperty(new DebounceOpenClosed());
            _FamilyProperties.AddProperty(new OutputNodePrimary(1, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
            _FamilyProperties.AddProperty(new Master());
            _FamilyProperties.AddProperty(new References());
        }
        #endregion STATIC CONSTRUCTOR

        #region CONSTRUCTORS

        /// <summary>
        /// Only the descriptor's element type reaches the base. A null descriptor throws
        /// NullReferenceException first.
        /// </summary>
        public BypassSwitch(Descriptor descriptor, Module parentModule, Owner initialProperties)
                : base(descriptor.ElementType, parentModule, initialProperties)
        {
        }

        #endregion CONSTRUCTORS
        #region NESTED CLASSES

        public class Descriptor : PhysicalElementDescriptor
        {
            #region NONPUBLIC CONSTRUCTORS

            /// <summary>
            /// Every instance shares the same static circuit group and property owner with
            /// FamilyDescriptor.
            /// </summary>
            public Descriptor()
                : base(CategoryType.SAFETY_INPUT, ElementType.SAFETY_INPUT_BYPASS_SWITCH, _FamilyCircuitGroup, _FamilyProperties)
            {
            }

            #endregion NONPUBLIC CONSTRUCTORS

            #region NONPUBLIC METHODS

            public override Element.IPhysicalElement CreateElement(Module ParentModule, Owner InitialProperties)
            {
                return new BypassSwitch(this, ParentModule, InitialProperties);
            }

            #endregion NONPUBLIC METHODS
        }

        #endregion NESTED CLASSES
    }
}
