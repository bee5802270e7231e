/*
 * Defines a safety input element family whose shared setup is built once, in the static
 * constructor. That setup is a list of allowed circuit definitions wrapped in a circuit group, and
 * a property owner holding the family's properties. A public Descriptor built from those shared
 * objects acts as the factory. Its CreateElement makes new elements that pass the descriptor's
 * element type, a parent module and initial properties on to the base class.
 */
using System.Collections.Generic;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Locations;
using CALVAVO.Model.Property.TextStrings;
using CALVAVO.Model.Property.TimeLimits;

namespace CALVAVO.Model.SafetyInput
{
    /// <summary>
    /// AdjustableValveMonitor is the safety input component.
    /// </summary>
    public class AdjustableValveMonitor : Element.SafetyInput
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
        /// The descriptor is created after the group and the owner exist, because its constructor
        /// reads them, but before they are filled. Moving it above their creation would hand null
        /// to the base descriptor.
        /// </summary>
        static AdjustableValveMonitor()
        {
            _FamilyCircuits = new List<CircuitDefinition>();
            _FamilyCircuitGroup = new CircuitGroup(_FamilyCircuits);

            _FamilyProperties = new Owner();

            FamilyDescriptor = new Descriptor();

            // Two circuit definitions are allowed. The first one is also the definition given to
            // the Circuit property below.
            _FamilyCircuits.Add(CircuitDefinition.SingleChannel1Terminal);
            _FamilyCircuits.Add(CircuitDefinition.SingleChannelPNPSwitch);

            _FamilyProperties.AddProperty(new Name("AVM", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            _FamilyProperties.AddProperty(new Property.Selections.Module());
            _FamilyProperties.AddProperty(new Circuit(_FamilyCircuitGroup, CircuitDefinition.SingleChannel1Terminal));
            _FamilyProperties.AddProperty(new OutputNodePrimary(1, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
            _FamilyProperties.AddProperty(new Master());
            _FamilyProperties.AddProperty(new References());

        }
        #endregion STATIC CONSTRUCTOR

        #region CONSTRUCTORS

        /// <summary>
        /// Only the descriptor's element type reaches the base class. A null descriptor throws
        /// NullReferenceException before the base constructor runs.
        /// </summary>
        public AdjustableValveMonitor(Descriptor descriptor, Module parentModule, Owner initialProperties)
                : base(descriptor.ElementType, parentModule, initialProperties)
        {
        }

        #endregion CONSTRUCTORS
        #region NESTED CLASSES

        public class Descriptor : PhysicalElementDescriptor
        {
            #region NONPUBLIC CONSTRUCTORS

            /// <summary>
            /// Every Descriptor instance receives the same static circuit group and property owner,
            /// so all descriptors of this family share them.
            /// </summary>
            public Descriptor()
                : base(CategoryType.SAFETY_INPUT, ElementType.SAFETY_INPUT_ADJUSTABLE_VALVE_MONITOR, _FamilyCircuitGroup, _FamilyProperties)
            {
            }

            #endregion NONPUBLIC CONSTRUCTORS

            #region NONPUBLIC METHODS

            public override Element.IPhysicalElement CreateElement(Module ParentModule, Owner InitialProperties)
            {
                return new AdjustableValveMonitor(this, ParentModule, InitialProperties);
            }

            #endregion NONPUBLIC METHODS
        }

        #endregion NESTED CLASSES
    }
}
