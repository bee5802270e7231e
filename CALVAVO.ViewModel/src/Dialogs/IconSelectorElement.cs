/*
 * One selectable entry in the icon selector. It pairs the view model shown for the entry with the
 * command run when it is chosen; both can be replaced with change notification.
 */
using System.Windows.Input;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs
{
	
	public class IconSelectorElement
		: ViewModelBase
	{
		#region Private Data
		private ViewModelBase _content;
		private ICommand _selectCommand;
		#endregion Private Data

		#region Public Properties
		public ViewModelBase Content
		{
			get { return _content;}
			set { Set(() => Content, ref _content, value);}
		}

		public ICommand SelectCommand
		{
			get { return _selectCommand;}
			set { Set(() => SelectCommand, ref _selectCommand, value);}
		}
		#endregion Public Properties
	}
}
