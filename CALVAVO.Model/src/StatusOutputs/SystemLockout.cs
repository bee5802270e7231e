/*
 * Defines a status output element family that has no circuit list of its own. Both its Circuit
 * property and its Descriptor use the external CircuitFamily.Group with the StatusOutput
 * definition. The static constructor creates a property owner, builds the public Descriptor from
 * it, and then adds the name, module, circuit, signal convention and flashing rate properties.
 * Elements are made through the Descriptor's CreateElement.
 */
using CALVAVO.Model.Element;

namespace CALVAVO.Model.StatusOutputs
{
    /// <summary>
    /// SystemLockout is the status output component.
    /// This component is known as :System Lockout(SOLO)
    /// </summary>
    public class SystemLockout : StatusOutput
    {
        #region PRIVATE STATIC FIELDS

        private static readonly Property.Owner _FamilyProperties;

        #endregion PRIVATE STATIC FIELDS

        #region PUBLIC STATIC FIELDS

        public static readonly Descriptor FamilyDescriptor;

        #endregion PUBLIC STATIC FIELDS

        #region STATIC CONSTRUCTOR

        /// <summary>
        /// The Descriptor reads _FamilyProperties in its constructor, so the owner must be assigned
        /// before FamilyDescriptor is built. The properties are added afterwards.
        /// </summary>
        static SystemLockout()
        {
            _FamilyProperties = new Property.Owner();

            FamilyDescriptor = new Descriptor();

            _FamilyProperties.AddProperty(new Property.TextStrings.Name("STAT", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            _FamilyProperties.AddProperty(new Property.Selections.Module());
            // The same group the Descriptor passes to its base, with StatusOutput as the circuit
            // definition.
            _FamilyProperties.AddProperty(new Property.Circuit(CircuitFamily.Group, CircuitDefinition.StatusOutput));
            _FamilyProperties.AddProperty(new Property.Enumerations.SignalConvention());
            _FamilyProperties.AddProperty(new Property.Enumerations.FlashingRate());
        }
        #endregion STATIC CONSTRUCTOR

        #region CONSTRUCTORS

        /// <summary>
        /// Only descriptor.ElementType is passed to the base. A null descriptor throws
        /// NullReferenceException before it runs.
        /// </summary>
        public SystemLockout(Descriptor descriptor, Module parentModule, Property.Owner initialProperties)
                : base(descriptor.ElementType, parentModule, initialProperties)
        {
        }

        #endregion CONSTRUCTORS
        #region NESTED CLASSES

        /// <summary>
        /// Family Descriptor of SystemLockout object
        /// </summary>
        public class Descriptor : PhysicalElementDescriptor
        {
            #region NONPUBLIC CONSTRUCTORS

            /// <summary>
            /// Each instance gets CircuitFamily.Group and the same static property owner.
            /// </summary>
            public Descriptor()
                    : base(CategoryType.STATUS_OUTPUT, ElementType.STATUS_OUTPUT_SYSTEM_LOCKOUT, CircuitFamily.Group, _FamilyProperties)
            {
            }

            #endregion NONPUBLIC CONSTRUCTORS

            #region NONPUBLIC METHODS

            public override IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties)
            {
                return new SystemLockout(this, ParentModule, InitialProperties);
            }

            #endregion NONPUBLIC METHODS
        }

        #endregion NESTED CLASSES
    }
}
