/*
 * Defines the EnablingDevice function block type. The pattern matches Bypass: a static constructor
 * fills a shared property set and creates a single Descriptor, and the Descriptor's CreateBlock
 * builds blocks from it. The set holds a name seeded with "E", limit and control settings, six
 * input and output node properties, and the master and reference locations. Every block gets its
 * element type through the Descriptor.
 */
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Enumerations;
using CALVAVO.Model.Property.Locations;
using CALVAVO.Model.Property.TextStrings;
using CALVAVO.Model.Property.TimeLimits;

namespace CALVAVO.Model.FunctionBlock
{
    public class EnablingDevice : CALVAVO.Model.Element.FunctionBlock
    {
        static readonly CALVAVO.Model.Property.Owner _FamilyProperties;
        public static readonly CALVAVO.Model.FunctionBlock.EnablingDevice.Descriptor FamilyDescriptor;

        /// <summary>
        /// _FamilyProperties must be assigned before the Descriptor is built, because the
        /// Descriptor constructor passes that field to its base. The properties are added only
        /// afterwards.
        /// </summary>
        static EnablingDevice(){
            _FamilyProperties = new CALVAVO.Model.Property.Owner();
            FamilyDescriptor = new CALVAVO.Model.FunctionBlock.EnablingDevice.Descriptor();
            

			_FamilyProperties.AddProperty(new Name("E", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
			_FamilyProperties.AddProperty(new MaximumEnabling());
			_FamilyProperties.AddProperty(new OutputControl());
			// The ESRP and jog input nodes and the secondary output node take 0 as their first
			// argument, where the other nodes here take 1.
			_FamilyProperties.AddProperty(new InputNodeESRP(0, 1, true));
			_FamilyProperties.AddProperty(new InputNodeEnablingDevice(1, 1));
			_FamilyProperties.AddProperty(new InputNodePrimary(1, 1, false, false));
			_FamilyProperties.AddProperty(new InputNodeReset(1, 1, false));
			_FamilyProperties.AddProperty(new InputNodeJog(0, 1));
			_FamilyProperties.AddProperty(new OutputNodePrimary(1, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
			_FamilyProperties.AddProperty(new OutputNodeSecondary(0, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, true, false));
			_FamilyProperties.AddProperty(new CALVAVO.Model.Property.Locations.Master());
			_FamilyProperties.AddProperty(new CALVAVO.Model.Property.Locations.References());
        }
        /// <summary>
        /// The literal passed to the base is 4, the same as MutingTHC and different from the 3 used
        /// by Bypass.
        /// </summary>
        public EnablingDevice (EnablingDevice.Descriptor descriptor, CALVAVO.Model.Property.Owner initialProperties) : base (descriptor.ElementType, 4, initialProperties){
        }
        public class Descriptor : BlockElementDescriptor{
            public Descriptor (): base (CategoryType.FUNCTION_BLOCK, ElementType.FUNCTION_BLOCK_ENABLING_DEVICE, EnablingDevice._FamilyProperties){}
            
            /// <summary>
            /// The new block receives this descriptor, and its ElementType comes from it.
            /// </summary>
            public override CALVAVO.Model.Element.Block CreateBlock (CALVAVO.Model.Property.Owner InitialProperties){
                return new CALVAVO.Model.FunctionBlock.EnablingDevice (this, InitialProperties);
            }
        }
    }
}
