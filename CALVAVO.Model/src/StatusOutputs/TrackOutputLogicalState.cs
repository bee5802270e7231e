/*
 * Defines a status output element family that has the same property set as the TrackOutputFault
 * family shown here. That set is name, module, circuit, SafetyOutput selection, signal convention
 * and flashing rate. The circuit comes from the external CircuitFamily.Group with the StatusOutput
 * definition. The static constructor creates the owner, builds the public Descriptor and then adds
 * the properties, and CreateElement on the Descriptor makes the elements.
 */
using CALVAVO.Model.Element;

namespace CALVAVO.Model.StatusOutputs
{
    /// <summary>
    /// TrackOutputLogicalState is the status output component.
    /// This component is known as : Track Output Logical State (TOL)
    /// </summary>
    public class TrackOutputLogicalState : StatusOutput
    {
        #region PRIVATE STATIC FIELDS

        private static readonly Property.Owner _FamilyProperties;

        #endregion PRIVATE STATIC FIELDS

        #region PUBLIC STATIC FIELDS

        public static readonly Descriptor FamilyDescriptor;

        #endregion PUBLIC STATIC FIELDS

        #region STATIC CONSTRUCTOR

        /// <summary>
        /// The Descriptor reads _FamilyProperties in its constructor, so the owner has to be
        /// assigned first. Otherwise the base would receive null.
        /// </summary>
        static TrackOutputLogicalState()
        {
            _FamilyProperties = new Property.Owner();

            FamilyDescriptor = new Descriptor();

            _FamilyProperties.AddProperty(new Property.TextStrings.Name("STAT", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            _FamilyProperties.AddProperty(new Property.Selections.Module());
            // Uses the group the Descriptor passes to its base, with StatusOutput as the circuit
            // definition.
            _FamilyProperties.AddProperty(new Property.Circuit(CircuitFamily.Group, CircuitDefinition.StatusOutput));
            _FamilyProperties.AddProperty(new Property.Selections.SafetyOutput());
            _FamilyProperties.AddProperty(new Property.Enumerations.SignalConvention());
            _FamilyProperties.AddProperty(new Property.Enumerations.FlashingRate());

        }

        #endregion STATIC CONSTRUCTOR

        #region CONSTRUCTORS

        /// <summary>
        /// Only descriptor.ElementType is passed on. A null descriptor throws
        /// NullReferenceException before the base runs.
        /// </summary>
        public TrackOutputLogicalState(Descriptor descriptor, Module parentModule, Property.Owner initialProperties)
                : base(descriptor.ElementType, parentModule, initialProperties)
        {
        }

        #endregion CONSTRUCTORS
        #region NESTED CLASSES

        public class Descriptor : PhysicalElementDescriptor
        {
            #region NONPUBLIC CONSTRUCTORS

            /// <summary>
            /// Each instance is given CircuitFamily.Group and the same static property owner.
            /// </summary>
            public Descriptor()
                    : base(CategoryType.STATUS_OUTPUT, ElementType.STATUS_OUTPUT_TRACK_OUTPUT_LOGICAL_STATE, CircuitFamily.Group, _FamilyProperties)
            {
            }

            #endregion NONPUBLIC CONSTRUCTORS

            #region NONPUBLIC METHODS

            public override IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties)
            {
                return new TrackOutputLogicalState(this, ParentModule, InitialProperties);
            }

            #endregion NONPUBLIC METHODS
        }

        #endregion NESTED CLASSES
    }
}
