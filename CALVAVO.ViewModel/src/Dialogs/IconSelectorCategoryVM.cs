/*
 * Bindable container for one icon selector tab. It holds a header view model, a bulk-updatable
 * list of selectable elements and an extra text that starts as an empty string. Each setter goes
 * through `Set`, so replacing a whole value raises a change notification.
 */
using CALVAVO.Common.Collections;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Text;
using CALVAVO.Model;

namespace CALVAVO.ViewModel.Dialogs
{
	public class IconSelectorCategoryVM : ViewModelBase
	{
		#region Private Data

		/// <summary>
		/// Typed as `ViewModelBase` so that either a category header or a reference header view
		/// model can be assigned.
		/// </summary>
		private ViewModelBase _header;
		private BulkObservableCollection<IconSelectorElement> _elements = new BulkObservableCollection<IconSelectorElement>();
		private TextVM _miscText = new StringTextVM("");
		#endregion Private Data

		#region Public Properties

		public ViewModelBase Header
		{
			get { return _header;}
			set { Set(() => Header, ref _header, value);}
		}

		public BulkObservableCollection<IconSelectorElement> Elements
		{
			get { return _elements;}
			set { Set(() => Elements, ref _elements, value);}
		}

		public TextVM MiscText
		{
			get { return _miscText;}
			set { Set(() => MiscText, ref _miscText, value);}
		}

		#endregion Public Properties
	}
}
