/*
 * Fixes the category of derived modules to CategoryType.IO_MODULE and passes the type, descriptor,
 * slot and properties on to Module.
 */
using CALVAVO.Model.Terminals;

namespace CALVAVO.Model
{
	public class IOModule : Module
	{
		protected IOModule(
			Device.ModuleType		moduleType,
			ModuleDescriptor		requestedDescriptor,
			int						slotNumber,
			CALVAVO.Model.Property.Owner initialProperties)			
			: base(
				CategoryType.IO_MODULE, 
				moduleType,
				requestedDescriptor,
				slotNumber,
				initialProperties)
		{
		}	
	}
}
