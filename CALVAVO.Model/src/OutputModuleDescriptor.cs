/*
 * Abstract descriptor that fixes CategoryType.OUTPUT_MODULE and passes the module type, element
 * descriptors, terminals and properties on to ModuleDescriptor unchanged.
 */
using System.Collections.Generic;

namespace CALVAVO.Model
{
	public abstract class OutputModuleDescriptor : ModuleDescriptor
	{
		protected OutputModuleDescriptor(
			Device.ModuleType moduleType,
			List<ElementDescriptor> elementDescriptors,
			CALVAVO.Model.Terminals.Owner		terminalOwner,
			CALVAVO.Model.Property.Owner		properties)
			:base
			(
				CategoryType.OUTPUT_MODULE, 
				moduleType, 
				elementDescriptors,
				terminalOwner,
				properties)
		{ }	
	}
}
