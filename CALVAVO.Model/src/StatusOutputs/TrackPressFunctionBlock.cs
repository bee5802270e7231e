/*
 * Defines a status output element family that builds its own three-entry circuit group,
 * PressGroup, and exposes it publicly. Its properties are name, module, circuit,
 * PressFunctionBlock selection and PressControlColorConfig; it has no signal convention or
 * flashing rate. The static constructor creates the owner, the list and its group, builds the
 * public Descriptor, and then fills the list and the properties. The Descriptor's CreateElement
 * makes the elements.
 */
using System.Collections.Generic;
using CALVAVO.Model.Element;

namespace CALVAVO.Model.StatusOutputs
{
    /// <summary>
    /// TrackPressFunctionBlock is the status output component.
    /// This component is known as :Track Press Function Block (TPN)
    /// </summary>
    public class TrackPressFunctionBlock : StatusOutput
    {
        #region PRIVATE STATIC FIELDS

        private static readonly Property.Owner _FamilyProperties;
        private static readonly List<CircuitDefinition> _FamilyCircuits;

        #endregion PRIVATE STATIC FIELDS

        #region PUBLIC STATIC FIELDS

        /// <summary>
        /// Public so that other code can reach this family's group, which holds StatusOutput and
        /// the two press status circuit definitions.
        /// </summary>
        public static readonly CircuitGroup PressGroup;
        public static readonly Descriptor FamilyDescriptor;

        #endregion PUBLIC STATIC FIELDS

        #region STATIC CONSTRUCTOR

        /// <summary>
        /// The owner is assigned before the Descriptor is built, because the Descriptor constructor
        /// reads it. The list is created before PressGroup, which wraps it.
        /// </summary>
        static TrackPressFunctionBlock()
        {
            _FamilyProperties = new Property.Owner();

            _FamilyCircuits = new List<CircuitDefinition>();
            PressGroup = new CircuitGroup(_FamilyCircuits);
            FamilyDescriptor = new Descriptor();

            _FamilyCircuits.Add(CircuitDefinition.StatusOutput);
            _FamilyCircuits.Add(CircuitDefinition.PressStatusTwoTerminal);
            _FamilyCircuits.Add(CircuitDefinition.PressStatusThreeTerminal);

            _FamilyProperties.AddProperty(new Property.TextStrings.Name("STAT", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            _FamilyProperties.AddProperty(new Property.Selections.Module());
            // The Circuit property uses PressGroup with PressStatusThreeTerminal, the last of the
            // three definitions added above.
            _FamilyProperties.AddProperty(new Property.Circuit(PressGroup, CircuitDefinition.PressStatusThreeTerminal));
            _FamilyProperties.AddProperty(new Property.Selections.PressFunctionBlock());
            _FamilyProperties.AddProperty(new Property.PressControlColorConfig());
        }

        #endregion STATIC CONSTRUCTOR

        #region CONSTRUCTORS

        /// <summary>
        /// Forwards only the descriptor's element type. A null descriptor throws
        /// NullReferenceException first.
        /// </summary>
        public TrackPressFunctionBlock(Descriptor descriptor, Module parentModule, Property.Owner initialProperties)
                : base(descriptor.ElementType, parentModule, initialProperties)
        {
        }

        #endregion CONSTRUCTORS
        #region NESTED CLASSES

        /// <summary>
        /// Family descriptor for TrackPressFunctionBlock object
        /// </summary>
        public class Descriptor : PhysicalElementDescriptor
        {
            #region NONPUBLIC CONSTRUCTORS

            /// <summary>
            /// The base receives CircuitFamily.Group, whereas the Circuit property of this family
            /// draws from PressGroup.
            /// </summary>
            public Descriptor()
                    : base(CategoryType.STATUS_OUTPUT, ElementType.STATUS_OUTPUT_TRACK_PRESS_FUNCTION_BLOCK, CircuitFamily.Group, _FamilyProperties)
            {
            }

            #endregion NONPUBLIC CONSTRUCTORS

            #region NONPUBLIC METHODS

            public override IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties)
            {
                return new TrackPressFunctionBlock(this, ParentModule, InitialProperties);
            }

            #endregion NONPUBLIC METHODS
        }

        #endregion NESTED CLASSES
    }
}
