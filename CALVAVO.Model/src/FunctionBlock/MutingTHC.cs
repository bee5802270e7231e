/*
 * Defines the MutingTHC function block type, built on MutingBase. A static constructor fills a
 * shared property set and creates the single Descriptor, and the Descriptor's CreateBlock produces
 * blocks typed by it. The set holds a name seeded with "T", a muting time limit, THC, primary,
 * mute-pair and mute-enable inputs, one primary output, and the location properties.
 */
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Locations;
using CALVAVO.Model.Property.TextStrings;
using CALVAVO.Model.Property.TimeLimits;

namespace CALVAVO.Model.FunctionBlock
{
    /// <summary>
    /// Unlike Bypass and EnablingDevice, this class derives from MutingBase, so the constructor's
    /// arguments go to MutingBase first.
    /// </summary>
    public class MutingTHC : MutingBase
    {
        static readonly CALVAVO.Model.Property.Owner _FamilyProperties;
        public static readonly CALVAVO.Model.FunctionBlock.MutingTHC.Descriptor FamilyDescriptor;

        /// <summary>
        /// _FamilyProperties is assigned before the Descriptor is created, because the Descriptor
        /// constructor reads it. Reversing the two lines would pass null.
        /// </summary>
        static MutingTHC(){
            _FamilyProperties = new CALVAVO.Model.Property.Owner();
            FamilyDescriptor = new CALVAVO.Model.FunctionBlock.MutingTHC.Descriptor();
            

			_FamilyProperties.AddProperty(new Name("T", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
			_FamilyProperties.AddProperty(new CALVAVO.Model.Property.TimeLimits.Muting());
			// Of the nodes listed here, only the THC input takes 4 as its second argument.
			_FamilyProperties.AddProperty(new InputNodeTHC(1, 4, true));
			_FamilyProperties.AddProperty(new InputNodePrimary(0, 1, true, false));
			_FamilyProperties.AddProperty(new InputNodeMutePair1(0, 1, true));
			_FamilyProperties.AddProperty(new InputNodeMuteEnable(0, 1));
			_FamilyProperties.AddProperty(new OutputNodePrimary(1, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
			_FamilyProperties.AddProperty(new CALVAVO.Model.Property.Locations.Master());
			_FamilyProperties.AddProperty(new CALVAVO.Model.Property.Locations.References());
        }
        public MutingTHC (MutingTHC.Descriptor descriptor, CALVAVO.Model.Property.Owner initialProperties) : base (descriptor.ElementType, 4, initialProperties){
        }
        public class Descriptor : BlockElementDescriptor{
            public Descriptor (): base (CategoryType.FUNCTION_BLOCK, ElementType.FUNCTION_BLOCK_MUTING_THC, MutingTHC._FamilyProperties){}
            
            /// <summary>
            /// The new block takes its element type from this descriptor.
            /// </summary>
            public override CALVAVO.Model.Element.Block CreateBlock (CALVAVO.Model.Property.Owner InitialProperties){
                return new CALVAVO.Model.FunctionBlock.MutingTHC (this, InitialProperties);
            }
        }
    }
}
