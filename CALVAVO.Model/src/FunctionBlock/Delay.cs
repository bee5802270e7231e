using CALVAVO.Model.Element;

using CALVAVO.Model.Property;
using CALVAVO.Model.Property.TextStrings;
using System;
using CALVAVO.Model.Property.Enumerations;

namespace CALVAVO.Model.FunctionBlock
{
    /// <summary>
    /// This class defines a Function Block Delay
    /// </summary>
    public class Delay : CALVAVO.Model.Element.FunctionBlock
    {
        /// <summary>
        /// Class that describes a Function Block Delay
        /// </summary>
        public class Descriptor : CALVAVO.Model.BlockElementDescriptor
        {
            /// <summary>
            /// Constructor
            /// </summary>
            public Descriptor()
                : base(CALVAVO.Model.CategoryType.FUNCTION_BLOCK, CALVAVO.Model.ElementType.FUNCTION_BLOCK_DELAY, _FamilyProperties)
            {
            }

            /// <summary>
            /// Create a Function Block Delay
            /// </summary>
            /// <param name="InitialProperties">Initial properties for the Delay</param>
            /// <returns>New Delay</returns>
            public override CALVAVO.Model.Element.Block CreateBlock(CALVAVO.Model.Property.Owner InitialProperties)
            {
                // Each call builds a new Delay from the given properties.
                return new Delay(this, InitialProperties);
            }
        }

        /// <summary>
        /// Must stay declared before FamilyDescriptor: static field initializers run in textual
        /// order, so the Descriptor constructor would otherwise receive null.
        /// </summary>
        private static readonly CALVAVO.Model.Property.Owner _FamilyProperties = new CALVAVO.Model.Property.Owner();
        /// <summary>
        /// Delay descriptor
        /// </summary>
        public static readonly Delay.Descriptor FamilyDescriptor = new Delay.Descriptor();

        /// <summary>
        /// Runs after all static field initializers, so these properties are added after
        /// FamilyDescriptor has been constructed.
        /// </summary>
        static Delay()
        {
            _FamilyProperties.AddProperty(new Name("D", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            // TimeSpan arguments are days, hours, minutes, seconds, milliseconds: 1 ms, 5 minutes
            // and 100 ms.
            _FamilyProperties.AddProperty(new SafetyOutputDelay(new TimeSpan(0, 0, 0, 0, 1), new TimeSpan(0, 0, 5, 0, 0), DelayType.ON_DELAY, new TimeSpan(0, 0, 0, 0, 100)));
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.InputNodePrimary(1, 1, false, false));
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.OutputNodePrimary(1, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.InputNodeCancelDelay(0, 1));
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Locations.Master());
            _FamilyProperties.AddProperty(new CALVAVO.Model.Property.Locations.References());
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="descriptor">Descriptor for the element</param>
        /// <param name="initialProperties">initial properties for the element</param>
        public Delay(Descriptor descriptor, CALVAVO.Model.Property.Owner initialProperties)
            : base(descriptor.ElementType, 4, initialProperties)
        {

        }

    }
}
