/*
 * Fixes the category of derived modules to CategoryType.OUTPUT_MODULE and passes the type,
 * descriptor, slot and properties on to Module unchanged.
 */
using CALVAVO.Model.Terminals;

namespace CALVAVO.Model
{
	public class OutputModule : Module
	{      
        protected OutputModule(
			Device.ModuleType		moduleType,
			ModuleDescriptor		requestedDescriptor,
			int						slotNumber,
			CALVAVO.Model.Property.Owner initialProperties)			
			: base(
				CategoryType.OUTPUT_MODULE, 
				moduleType,
				requestedDescriptor,
				slotNumber,
				initialProperties) { }
    }
}
