/*
 * Fixes the category of derived modules to CategoryType.INPUT_MODULE and passes the type,
 * descriptor, slot and properties on to Module unchanged.
 */
namespace CALVAVO.Model
{
	/// <summary>
    /// Plain Inputs Module.
    /// </summary>
    public class InputModule : Module
	{      
		protected InputModule(
			Device.ModuleType		moduleType,
			ModuleDescriptor		requestedDescriptor,
			int						slotNumber,
			CALVAVO.Model.Property.Owner initialProperties)			
			: base(
				CategoryType.INPUT_MODULE, 
				moduleType,
				requestedDescriptor,
				slotNumber,
				initialProperties)
		{
		}
    }
}
