/*
 * Fixes the category of derived modules to CategoryType.BASE_MODULE and passes the type,
 * descriptor, slot and properties on to Module unchanged.
 */
using CALVAVO.Model.Terminals;

namespace CALVAVO.Model
{
	public class BaseModule : Module
	{
		protected BaseModule(
			Device.ModuleType		moduleType,
			ModuleDescriptor		requestedDescriptor,
			int						slotNumber,
			CALVAVO.Model.Property.Owner initialProperties)			
			: base(
				CategoryType.BASE_MODULE, 
				moduleType,
				requestedDescriptor,
				slotNumber,
				initialProperties)
		{
		}
	}
}
