/*
 * Abstract descriptor that fixes CategoryType.INPUT_MODULE and passes the module type, element
 * descriptors, terminals and properties on to ModuleDescriptor unchanged.
 */
using System.Collections.Generic;

namespace CALVAVO.Model
{
	public abstract class InputModuleDescriptor : ModuleDescriptor
	{
		protected InputModuleDescriptor(
			Device.ModuleType		moduleType, 
			List<ElementDescriptor>		elementDescriptors,
			Terminals.Owner			terminalOwner,
			CALVAVO.Model.Property.Owner			properties)
			:base(
				CategoryType.INPUT_MODULE, 
				moduleType, 
				elementDescriptors,
				terminalOwner,
				properties)
		{ }		
	}
}
