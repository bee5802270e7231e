/*
 * Header for one icon selector category. The category is fixed at construction, and the label
 * starts as that category's plural text but can be replaced, with change notification.
 */
using CALVAVO.Model;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs
{
	
	public class IconSelectorCategoryHeaderVM : ViewModelBase
	{
		#region Private Data
		private readonly CategoryType _category;
		private TextVM _label;
		#endregion Private Data

		#region Public Properties
		public IconSelectorCategoryHeaderVM(CategoryType category)
		{
			_category = category;
			_label = TextVM.FromCategoryTypePlural(category, true);
		}

		public CategoryType Category
		{
			get { return _category; }
		}

		public TextVM Label
		{
			get { return _label; }
			set { Set(() => Label, ref _label, value); }
		}
		#endregion Public Properties
	}
}
