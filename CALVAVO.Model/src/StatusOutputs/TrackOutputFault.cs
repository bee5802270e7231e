/*
 * Defines a status output element family whose properties include a SafetyOutput selection
 * alongside name, module, circuit, signal convention and flashing rate. It relies on the external
 * CircuitFamily.Group and the StatusOutput definition instead of a circuit list of its own. The
 * static constructor creates the owner, builds the public Descriptor, and then adds the
 * properties. CreateElement on the Descriptor makes the elements.
 */
using CALVAVO.Model.Element;

namespace CALVAVO.Model.StatusOutputs
{
    /// <summary>
    /// TrackOutputFault is the status output component.
    /// This component is known as :Track Output Fault (TOF)
    /// </summary>
    public class TrackOutputFault : StatusOutput
    {
        #region PRIVATE STATIC FIELDS

        private static readonly Property.Owner _FamilyProperties;

        #endregion PRIVATE STATIC FIELDS

        #region PUBLIC STATIC FIELDS

        public static readonly Descriptor FamilyDescriptor;

        #endregion PUBLIC STATIC FIELDS

        #region STATIC CONSTRUCTOR

        /// <summary>
        /// The owner must exist before the Descriptor is built, since the Descriptor constructor
        /// reads _FamilyProperties. Otherwise the base would receive null.
        /// </summary>
        static TrackOutputFault()
        {
            _FamilyProperties = new Property.Owner();

            FamilyDescriptor = new Descriptor();

            _FamilyProperties.AddProperty(new Property.TextStrings.Name("STAT", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            _FamilyProperties.AddProperty(new Property.Selections.Module());
            // Same group that the Descriptor passes to its base, with StatusOutput as the circuit
            // definition.
            _FamilyProperties.AddProperty(new Property.Circuit(CircuitFamily.Group, CircuitDefinition.StatusOutput));
            _FamilyProperties.AddProperty(new Property.Selections.SafetyOutput());
            _FamilyProperties.AddProperty(new Property.Enumerations.SignalConvention());
            _FamilyProperties.AddProperty(new Property.Enumerations.FlashingRate());
        }

        #endregion STATIC CONSTRUCTOR

        #region CONSTRUCTORS

        /// <summary>
        /// Only descriptor.ElementType reaches the base. A null descriptor fails with
        /// NullReferenceException before it runs.
        /// </summary>
        public TrackOutputFault(Descriptor descriptor, Module parentModule, Property.Owner initialProperties)
                : base(descriptor.ElementType, parentModule, initialProperties)
        {
        }

        #endregion CONSTRUCTORS
        #region NESTED CLASSES

        /// <summary>
        /// Family descriptor for TrackOutputFault object
        /// </summary>
        public class Descriptor : PhysicalElementDescriptor
        {
            #region NONPUBLIC CONSTRUCTORS

            /// <summary>
            /// Every instance gets CircuitFamily.Group and the same static property owner.
            /// </summary>
            public Descriptor()
                    : base(CategoryType.STATUS_OUTPUT, ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT, CircuitFamily.Group, _FamilyProperties)
            {
            }

            #endregion NONPUBLIC CONSTRUCTORS

            #region NONPUBLIC METHODS

            public override IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties)
            {
                return new TrackOutputFault(this, ParentModule, InitialProperties);
            }

            #endregion NONPUBLIC METHODS
        }

        #endregion NESTED CLASSES
    }
}
