/*
 * Defines the Bypass function block type. The static constructor builds one property set and one
 * Descriptor that the whole type shares. The Descriptor's CreateBlock factory makes each block,
 * and each block takes its element type from that Descriptor. The shared set registers the name,
 * time limit, lockout, input node, output node and location properties.
 */
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Booleans;
using CALVAVO.Model.Property.Locations;
using CALVAVO.Model.Property.TextStrings;
using CALVAVO.Model.Property.TimeLimits;

namespace CALVAVO.Model.FunctionBlock
{
    public class Bypass : CALVAVO.Model.Element.FunctionBlock
    {
        static readonly CALVAVO.Model.Property.Owner _FamilyProperties;
        public static readonly CALVAVO.Model.FunctionBlock.Bypass.Descriptor FamilyDescriptor;

        /// <summary>
        /// Order matters here: _FamilyProperties is assigned before the Descriptor is built because
        /// the Descriptor constructor reads that field. Building the Descriptor first would hand
        /// null to the base descriptor.
        /// </summary>
        static Bypass(){
            _FamilyProperties = new CALVAVO.Model.Property.Owner();
            FamilyDescriptor = new CALVAVO.Model.FunctionBlock.Bypass.Descriptor();
            

			_FamilyProperties.AddProperty(new Name("B", 1, Constants.MAXIMUM_ELEMENT_NAME_LENGTH));
			// The name is fully qualified because the bare name Bypass inside this class binds to
			// the enclosing class, not to the time-limit property type.
			_FamilyProperties.AddProperty(new CALVAVO.Model.Property.TimeLimits.Bypass());
			_FamilyProperties.AddProperty(new InputActiveLockout());
			_FamilyProperties.AddProperty(new InputNodePrimary(1, 1, false, false));
			_FamilyProperties.AddProperty(new InputNodeBypass(1, 1, false));
			_FamilyProperties.AddProperty(new OutputNodePrimary(1, Constants.MAXIMUM_OUTPUT_NODE_CONNECTIONS, false, false));
			_FamilyProperties.AddProperty(new CALVAVO.Model.Property.Locations.Master());
			_FamilyProperties.AddProperty(new CALVAVO.Model.Property.Locations.References());
        }
        public Bypass (Bypass.Descriptor descriptor, CALVAVO.Model.Property.Owner initialProperties) : base (descriptor.ElementType, 3, initialProperties){
        }
        public class Descriptor : BlockElementDescriptor{
            public Descriptor (): base (CategoryType.FUNCTION_BLOCK, ElementType.FUNCTION_BLOCK_BYPASS, Bypass._FamilyProperties){}
            
            /// <summary>
            /// Passes this descriptor to the constructor, which forwards descriptor.ElementType to
            /// the base, so the new block's type always matches the descriptor that made it.
            /// </summary>
            public override CALVAVO.Model.Element.Block CreateBlock (CALVAVO.Model.Property.Owner InitialProperties){
                return new CALVAVO.Model.FunctionBlock.Bypass (this, InitialProperties);
            }
        }
    }
}
