/*
 * Defines a status output element family that has no selection property beyond the module. Its
 * properties are name, module, circuit, signal convention and flashing rate, and its circuit comes
 * from the external CircuitFamily.Group with the StatusOutput definition. The static constructor
 * creates the property owner, builds the public Descriptor, and then adds the properties. Elements
 * are made by the Descriptor's CreateElement.
 */
using CALVAVO.Model.Element;

namespace CALVAVO.Model.StatusOutputs
{
    /// <summary>
    /// TrackOutputFaultAll is the status output component.
    /// This component is known as :Track Output Fault All(TOF_ALL)
    /// </summary>
    public class TrackOutputFaultAll : StatusOutput
    {
        #region PRIVATE STATIC FIELDS

        private static readonly Property.Owner _FamilyProperties;

        #endregion PRIVATE STATIC FIELDS

        #region PUBLIC STATIC FIELDS

        public static readonly Descriptor FamilyDescriptor;

        #endregion PUBLIC STATIC FIELDS

        #region STATIC CONSTRUCTOR

        /// <summary>
        /// FamilyDescriptor is built after _FamilyProperties is assigned, because the Descriptor
        /// constructor reads it. Reversing the two would pass null to the base.
        /// </summary>
        static TrackOutputFaultAll()
        {
            _FamilyProperties = new Property.Owner();

            FamilyDescriptor = new Descriptor();

            _FamilyProperties.AddProperty(new Property.TextStrings.Name("STAT", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            _FamilyProperties.AddProperty(new Property.Selections.Module());
            // Draws from the same group the Descriptor gives its base, with StatusOutput as the
            // definition.
            _FamilyProperties.AddProperty(new Property.Circuit(CircuitFamily.Group, CircuitDefinition.StatusOutput));
            _FamilyProperties.AddProperty(new Property.Enumerations.SignalConvention());
            _FamilyProperties.AddProperty(new Property.Enumerations.FlashingRate());
        }
        #endregion STATIC CONSTRUCTOR

        #region CONSTRUCTORS

        /// <summary>
        /// Forwards only the descriptor's element type. A null descriptor throws
        /// NullReferenceException first.
        /// </summary>
        public TrackOutputFaultAll(Descriptor descriptor, Module parentModule, Property.Owner initialProperties)
                : base(descriptor.ElementType, parentModule, initialProperties)
        {
        }

        #endregion CONSTRUCTORS
        #region NESTED CLASSES

        /// <summary>
        /// Family descriptor for TrackOutputFaultAll object
        /// </summary>
        public class Descriptor : PhysicalElementDescriptor
        {
            #region NONPUBLIC CONSTRUCTORS

            /// <summary>
            /// All instances share CircuitFamily.Group and the static property owner.
            /// </summary>
            public Descriptor()
                    : base(CategoryType.STATUS_OUTPUT, ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT_ALL, CircuitFamily.Group, _FamilyProperties)
            {
            }

            #endregion NONPUBLIC CONSTRUCTORS

            #region NONPUBLIC METHODS

            public override IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties)
            {
                return new TrackOutputFaultAll(this, ParentModule, InitialProperties);
            }

            #endregion NONPUBLIC METHODS
        }

        #endregion NESTED CLASSES
    }
}
