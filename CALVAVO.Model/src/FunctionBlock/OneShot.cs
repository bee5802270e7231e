/*
 * Defines the one-shot function block. A static constructor collects the family's default
 * properties in one shared Owner. The nested Descriptor supplies that Owner and the ONESHOT
 * element type to its base and creates OneShot instances through CreateBlock.
 */
using System;

using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Enumerations;
using CALVAVO.Model.Property.TextStrings;
using CALVAVO.Model.Property.Locations;
using CALVAVO.Model.Element;
namespace CALVAVO.Model.FunctionBlock
{
    public class OneShot:CALVAVO.Model.Element.FunctionBlock
    {
        private static readonly Owner _FamilyProperties;
        public static readonly Descriptor FamilyDescriptor;
        static OneShot()
        {
            _FamilyProperties = new Owner();
            // Created only after _FamilyProperties is assigned, because the Descriptor constructor
            // reads that field.
            FamilyDescriptor = new Descriptor();
            _FamilyProperties.AddProperty(new Name("OneShot", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
            _FamilyProperties.AddProperty(new InputNodePrimary(1, 1, false, false));
            _FamilyProperties.AddProperty(new OutputNodePrimary(1, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));

            // Unlike the primary input node, this node is added with 0 rather than 1 as its first
            // argument.
            _FamilyProperties.AddProperty(new InputNodeCancelDelay(0, 1));

            // The TimeSpan constructor takes days, hours, minutes, seconds and milliseconds, so
            // these three values are 1 millisecond, 5 minutes and 100 milliseconds.
            _FamilyProperties.AddProperty(new OneShotMode(new TimeSpan(0, 0, 0, 0, 1),
                                                          new TimeSpan(0, 0, 5, 0, 0),
                                                          new TimeSpan(0, 0, 0, 0, 100)));
            

            _FamilyProperties.AddProperty(new Master());
            _FamilyProperties.AddProperty(new References());
        }

        public OneShot(Descriptor descriptor, Owner initialProperties):base(descriptor.ElementType, 4, initialProperties)
        {
        }
        public class Descriptor : BlockElementDescriptor
        {
            public Descriptor():base (CategoryType.FUNCTION_BLOCK, ElementType.FUNCTION_BLOCK_ONESHOT, _FamilyProperties)
            {
            }
            public override Model.Element.Block CreateBlock(Owner InitialProperties)
            {
                return new OneShot(this, InitialProperties);
            }
        }
    }

}
