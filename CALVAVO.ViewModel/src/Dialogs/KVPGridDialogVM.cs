/*
 * Holds the rows and commands of a key/value grid dialog as bulk observable collections. The
 * constructor rejects null arguments. A sequence that already implements IBulkObservableCollection
 * is reused as it is, so changes made through the caller's collection show in the dialog; any
 * other sequence is copied once into a new BulkObservableCollection.
 */
using System;
using System.Collections.Generic;
using CALVAVO.Common.Collections;
using CALVAVO.Language;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Text;
using ICommand = System.Windows.Input.ICommand;

namespace CALVAVO.ViewModel.Dialogs
{
	public class KVPGridDialogVM : DialogBase
	{
		private readonly IBulkObservableCollection<CALVAVO.ViewModel.Info.KVPInfo> _data;
		private readonly IBulkObservableCollection<ICommand> _commands;
		private ViewModelBase _header;

		public KVPGridDialogVM(IEnumerable<CALVAVO.ViewModel.Info.KVPInfo> data, IEnumerable<ICommand> commands)
		{
			if (data == null) throw new ArgumentNullException("data");
			if (commands == null) throw new ArgumentNullException("commands");
			var bulkInfo = data as IBulkObservableCollection<Info.KVPInfo>;
			if (bulkInfo == null)
			{
				_data = new BulkObservableCollection<Info.KVPInfo>(data);
			}
			else
			{
				_data = bulkInfo;
			}

			if (commands is IBulkObservableCollection<ICommand>)
			{
				_commands = commands as IBulkObservableCollection<ICommand>;
			}
			else
			{
				_commands = new BulkObservableCollection<ICommand>(commands);
			}
		}

		public IBulkObservableCollection<CALVAVO.ViewModel.Info.KVPInfo> Data { get { return _data; } }

		public IBulkObservableCollection<ICommand> Commands { get { return _commands; } }

		/// <summary>
		/// Set raises the change notification, so a header replaced later reaches the view.
		/// </summary>
		public ViewModelBase Header { get { return _header; } set { Set(() => Header, ref _header, value); } }

		/// <summary>
		/// Each get builds a new command that closes the dialog.
		/// </summary>
		public override ICommand CancelCloseCommand { get { return new StandardCommand(Close); } }
	}
}
