/*
 * Abstract descriptor that fixes CategoryType.IO_MODULE and passes the module type, element
 * descriptors, terminals and properties on to ModuleDescriptor unchanged.
 */
using System.Collections.Generic;
using CALVAVO.Model.Terminals;

namespace CALVAVO.Model
{
	public abstract class IOModuleDescriptor : ModuleDescriptor
	{
		protected IOModuleDescriptor(
			Device.ModuleType		moduleType, 
			List<ElementDescriptor>	elementDescriptors,
			Owner					terminalOwner,
			CALVAVO.Model.Property.Owner			properties)
			:base(
				CategoryType.IO_MODULE, 
				moduleType, 
				elementDescriptors,
				terminalOwner,
				properties)
		{ }		
	}
}
