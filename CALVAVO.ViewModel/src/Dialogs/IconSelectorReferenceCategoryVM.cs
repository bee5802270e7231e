/*
 * Adds nothing to `IconSelectorCategoryVM`; only its type differs.
 */
namespace CALVAVO.ViewModel.Dialogs
{
	
	public class IconSelectorReferenceCategoryVM : IconSelectorCategoryVM
	{
	}
}
