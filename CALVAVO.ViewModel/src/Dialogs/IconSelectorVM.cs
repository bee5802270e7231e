/*
 * Abstract base for icon selector dialogs. It holds a list of category tabs and lets subclasses
 * supply the header text. The selected tab index is kept in a static dictionary keyed by the
 * runtime type, so every instance of the same subclass shares it and a new dialog reopens on the
 * last tab used. Cancel is routed to the close command.
 */
using System.Collections.Generic;
using System.Windows.Input;
using CALVAVO.Common.Collections;
using CALVAVO.Model.Property;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs
{
	public abstract class IconSelectorVM : DialogBase
	{
		#region Private Data
		/// <summary>
		/// Static and keyed by `GetType()`, so two subclasses keep separate indexes. A type with no
		/// entry reads as 0.
		/// </summary>
		private static readonly Dictionary<System.Type, int> _selectedCategoryIndexes = new Dictionary<System.Type, int>();
		BulkObservableCollection<IconSelectorCategoryVM> _categories = new BulkObservableCollection<IconSelectorCategoryVM>();
		private ICommand _requestCloseCommand;
		#endregion Private Data

		#region Public Properties
		public abstract TextVM HeaderText { get; }

		public int SelectedCategoryIndex
		{
			get
			{
				if (_selectedCategoryIndexes.ContainsKey(GetType()))
				{
					return _selectedCategoryIndexes[GetType()];
				}

				return 0;
			}

			set
			{
				// Equal values are ignored. A new index raises notifications for both the index
				// and `SelectedCategory`, because the latter is derived from it.
				if (value != SelectedCategoryIndex)
				{
					if (_selectedCategoryIndexes.ContainsKey(GetType()))
					{
						_selectedCategoryIndexes[GetType()] = value;
					}
					else
					{
						_selectedCategoryIndexes.Add(GetType(), value);
					}

					RaisePropertyChanged(() => SelectedCategoryIndex);
					RaisePropertyChanged(() => SelectedCategory);
				}
			}
		}

		public IconSelectorCategoryVM SelectedCategory
		{
			// Looks up the tab by the stored index, e.g. index 2 returns `Categories[2]`.
			get { return Categories[SelectedCategoryIndex]; }
		}

		public BulkObservableCollection<IconSelectorCategoryVM> Categories
		{
			get {return _categories;}
			set {Set(() => Categories, ref _categories, value); }
		}


		#region Commands

		/// <summary>
		/// Virtual, so subclasses can close differently; `CancelCloseCommand` follows any override.
		/// </summary>
		public virtual ICommand RequestCloseCommand
		{
			get
			{
				if (_requestCloseCommand == null)
				{
					_requestCloseCommand = new StandardCommand(Close);
				}
				return _requestCloseCommand;
			}
		}

		public override ICommand CancelCloseCommand
		{
			get { return RequestCloseCommand; }
		}
		#endregion Commands

		#endregion Public Properties
	}
}
