/*
 * Abstract descriptor that fixes CategoryType.BASE_MODULE and passes the module type, element
 * descriptors, terminals and properties on to ModuleDescriptor unchanged.
 */
using System.Collections.Generic;

namespace CALVAVO.Model
{
	public abstract class BaseModuleDescriptor : ModuleDescriptor
	{
		protected BaseModuleDescriptor(
			Device.ModuleType		moduleType, 
			List<ElementDescriptor>	elementDescriptors,
			Terminals.Owner			terminalOwner,
			CALVAVO.Model.Property.Owner			properties)
			:base(
				CategoryType.BASE_MODULE, 
				moduleType, 
				elementDescriptors,
				terminalOwner,
				properties)
		{ }
	}
}
