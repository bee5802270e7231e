using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Communication;
using CALVAVO.ViewModel.Text;
using CALVAVO.Language;
using System.Windows.Input;
using System;

namespace CALVAVO.ViewModel.Dialogs
{
	/// <summary>
	///  Class to confirm Flex Block 1 and Info lock keys before device restart.
	/// </summary>
	public class XMPLockConfirmVM : DialogBase
	{
		#region Constructors

		public XMPLockConfirmVM(Action onConfirm)
		{
			_onConfirm = onConfirm;
		}

		#endregion Constructors

		#region Private Data

		private readonly Action _onConfirm;

		#endregion Private Data

		#region Commands & Actions

		/// <summary>
		/// A new command is built on each read. The dialog closes before the callback runs, so the
		/// callback can open further dialogs.
		/// </summary>
		public StandardCommand ConfirmCommand
		{
			get
			{
				return new StandardCommand(() =>
				{
					Close();

					_onConfirm(); // The container vm will handle the rest
				});
			}
		}

		/// <summary>
		/// Cancel only closes and never calls the confirm callback.
		/// </summary>
		public override ICommand CancelCloseCommand
		{
			get
			{
				return new StandardCommand(() =>
				{
					Close();
				});
			}
		}

		#endregion Commands & Actions
	}
}
