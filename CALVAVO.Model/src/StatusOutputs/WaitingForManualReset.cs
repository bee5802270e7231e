/*
 * Defines a status output element family whose properties add a ManualResetInput selection to
 * name, module, circuit, signal convention and flashing rate. It has no circuit list of its own
 * and uses the external CircuitFamily.Group with the StatusOutput definition. The static
 * constructor creates the property owner, builds the public Descriptor from it, and then adds the
 * properties. Elements come from the Descriptor's CreateElement.
 */
using CALVAVO.Model.Element;

namespace CALVAVO.Model.StatusOutputs
{
    /// <summary>
    /// WaitingForManualReset is the status output component.
    /// This component is known as :Waiting For Manual Reset (WMR)
    /// </summary>
    public class WaitingForManualReset : StatusOutput
    {
        #region PRIVATE STATIC FIELDS

        private static readonly Property.Owner _FamilyProperties;

        #endregion PRIVATE STATIC FIELDS

        #region PUBLIC STATIC FIELDS

        public static readonly Descriptor FamilyDescriptor;

        #endregion PUBLIC STATIC FIELDS

        #region STATIC CONSTRUCTOR

        /// <summary>
        /// _FamilyProperties is assigned before FamilyDescriptor, because the Descriptor
        /// constructor reads it. Swapping them would pass null to the base.
        /// </summary>
        static WaitingForManualReset()
        {
            _FamilyProperties = new Property.Owner();

            FamilyDescriptor = new Descriptor();

            _FamilyProperties.AddProperty(new Property.TextStrings.Name("STAT", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            _FamilyProperties.AddProperty(new Property.Selections.Module());
            // Shares the group the Descriptor hands to its base, with StatusOutput as the circuit
            // definition.
            _FamilyProperties.AddProperty(new Property.Circuit(CircuitFamily.Group, CircuitDefinition.StatusOutput));
            _FamilyProperties.AddProperty(new Property.Selections.ManualResetInput());
            _FamilyProperties.AddProperty(new Property.Enumerations.SignalConvention());
            _FamilyProperties.AddProperty(new Property.Enumerations.FlashingRate());
        }

        #endregion STATIC CONSTRUCTOR

        #region CONSTRUCTORS

        /// <summary>
        /// Only descriptor.ElementType reaches the base. A null descriptor throws
        /// NullReferenceException before it runs.
        /// </summary>
        public WaitingForManualReset(Descriptor descriptor, Module parentModule, Property.Owner initialProperties)
                : base(descriptor.ElementType, parentModule, initialProperties)
        {
        }

        #endregion CONSTRUCTORS
        #region NESTED CLASSES

        /// <summary>
        /// Family descriptor for WaitingForManualReset object
        /// </summary>
        public class Descriptor : PhysicalElementDescriptor
        {
            #region NONPUBLIC CONSTRUCTORS

            /// <summary>
            /// All instances receive CircuitFamily.Group and the same static property owner.
            /// </summary>
            public Descriptor()
                    : base(CategoryType.STATUS_OUTPUT, ElementType.STATUS_OUTPUT_WAITING_FOR_MANUAL_RESET, CircuitFamily.Group, _FamilyProperties)
            {
            }

            #endregion NONPUBLIC CONSTRUCTORS

            #region NONPUBLIC METHODS

            public override IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties)
            {
                return new WaitingForManualReset(this, ParentModule, InitialProperties);
            }

            #endregion NONPUBLIC METHODS
        }

        #endregion NESTED CLASSES
    }
}
