namespace CALVAVO.ViewModel.Dialogs
{

	/// <summary>
	/// Pseudo-class that is used as a place holder for representing 'References' in the MMI Reference Icon Categories.
	/// </summary>
	public class IconSelectorReferenceHeaderVM
		: ViewModelBase
	{
	}
}
