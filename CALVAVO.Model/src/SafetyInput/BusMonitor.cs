/*
 * Defines a safety input element family that allows only a single analog circuit and that carries
 * timing and voltage settings. The static constructor builds the shared circuit list, its group
 * and a property owner, then creates the public Descriptor. It then fills the list and adds the
 * properties. The Descriptor's CreateElement builds elements that forward its element type, a
 * parent module and initial properties to the base class.
 */
using System;
using System.Collections.Generic;

namespace CALVAVO.Model.SafetyInput
{
    /// <summary>
    /// BusMonitor is the safety input component.
    /// </summary>
    public class BusMonitor : Element.SafetyInput
    {
        #region PRIVATE STATIC FIELDS

        private static readonly List<CircuitDefinition> _FamilyCircuits;
        private static readonly CircuitGroup _FamilyCircuitGroup;
        private static readonly Property.Owner _FamilyProperties;

        #endregion PRIVATE STATIC FIELDS
        #region PUBLIC STATIC FIELDS

        public static readonly Descriptor FamilyDescriptor;

        #endregion PUBLIC STATIC FIELDS
        #region STATIC CONSTRUCTOR

        /// <summary>
        /// FamilyDescriptor has to come after the group and the owner are assigned, because the
        /// Descriptor constructor reads both. Otherwise the base descriptor would receive null.
        /// </summary>
        static BusMonitor()
        {
            _FamilyCircuits = new List<CircuitDefinition>();
            _FamilyCircuitGroup = new CircuitGroup(_FamilyCircuits);

            _FamilyProperties = new Property.Owner();

            FamilyDescriptor = new Descriptor();

            // Analog2Terminal is the only allowed circuit, and it is also the one given to the
            // Circuit property.
            _FamilyCircuits.Add(CircuitDefinition.Analog2Terminal);

            _FamilyProperties.AddProperty(new Property.TextStrings.Name("BM", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            _FamilyProperties.AddProperty(new Property.Selections.Module());
            _FamilyProperties.AddProperty(new Property.Circuit(_FamilyCircuitGroup, CircuitDefinition.Analog2Terminal));
            // TimeSpan's five-argument constructor takes days, hours, minutes, seconds and
            // milliseconds. The four values here are therefore 8 ms, 300 ms, 50 ms and 1 ms, and
            // the next line passes the same four to the other debounce direction.
            _FamilyProperties.AddProperty(new Property.TimeLimits.DebounceClosedOpen(new TimeSpan(0, 0, 0, 0, 8), new TimeSpan(0, 0, 0, 0, 300), new TimeSpan(0, 0, 0, 0, 50), new TimeSpan(0, 0, 0, 0, 1)));
            _FamilyProperties.AddProperty(new Property.TimeLimits.DebounceOpenClosed(new TimeSpan(0, 0, 0, 0, 8), new TimeSpan(0, 0, 0, 0, 300), new TimeSpan(0, 0, 0, 0, 50), new TimeSpan(0, 0, 0, 0, 1)));
            // Passes two ValueRange pairs, 2 to 48 and 11 to 12, plus 0.50. The m suffix makes the
            // last value a decimal rather than a double.
            _FamilyProperties.AddProperty(new Property.VoltageRange(new Property.ValueRange(2, 48), new Property.ValueRange(11, 12), 0.50m));
            _FamilyProperties.AddProperty(new Property.Booleans.Is24VoltageModel(false));
            _FamilyProperties.AddProperty(new Property.OutputNodePrimary(1, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
            _FamilyProperties.AddProperty(new Property.Locations.Master());
            _FamilyProperties.AddProperty(new Property.Locations.References());
        }

        #endregion STATIC CONSTRUCTOR

        #region CONSTRUCTORS

        /// <summary>
        /// Only descriptor.ElementType is passed on. A null descriptor fails with
        /// NullReferenceException before the base runs.
        /// </summary>
        public BusMonitor(Descriptor descriptor, Module parentModule, Property.Owner initialProperties)
                : base(descriptor.ElementType, parentModule, initialProperties)
        {
        }

        #endregion CONSTRUCTORS
        #region NESTED CLASSES

        public class Descriptor : PhysicalElementDescriptor
        {
            #region NONPUBLIC CONSTRUCTORS

            /// <summary>
            /// Each Descriptor instance is handed the same static circuit group and property owner.
            /// </summary>
            public Descriptor()
                    : base(CategoryType.SAFETY_INPUT, ElementType.SAFETY_INPUT_BUS_MONITOR, _FamilyCircuitGroup, _FamilyProperties)
            {
            }

            #endregion NONPUBLIC CONSTRUCTORS

            #region NONPUBLIC METHODS

            public override Element.IPhysicalElement CreateElement(Module ParentModule, Property.Owner InitialProperties)
            {
                return new BusMonitor(this, ParentModule, InitialProperties);
            }

            #endregion NONPUBLIC METHODS
        }

        #endregion NESTED CLASSES
    }
}
