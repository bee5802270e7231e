/*
 * Edits the three user passwords and their view, change-configuration and change-network
 * permissions, either on a connected device or, in project mode, in a binary project. The device
 * constructor reads the settings from the device, and the project constructor copies them from the
 * binary project. Both then hook `this_PropertyChanged`, run it once on the loaded values and
 * clear `Dirty`. Saving writes to the device through a progress dialog and mirrors the values into
 * the confirmed model, or goes to `OnSendToXM` in project mode. Cancel and the network password
 * manager close this dialog, with extra steps when `_needInfo` is set.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using CALVAVO.Device;
using CALVAVO.ViewModel.Communication;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Dialogs;
using CALVAVO.Language;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Text;
using CALVAVO.Model;

namespace CALVAVO.ViewModel.Dialogs
{
	public class PasswordManagerVM : PasswordManagerBase
	{
		#region Constructors

		/// <summary>
		/// A null `enteredPassword` is replaced by the User1 password read from the device, and
		/// that value is later passed to `PasswordsWrite2`. `needInfo` enables the reset-info
		/// dialog on cancel and the save-binary step after a successful save.
		/// </summary>
		public PasswordManagerVM(XS26Device device, string enteredPassword, bool needInfo = false)
		{
			_device = device;
			_enteredPassword = enteredPassword;
			_needInfo = needInfo;

			if (_device == null)
			{
				// With no device the constructor returns here, before reading, hooking the handler
				// or clearing `Dirty`.
				System.Windows.Forms.MessageBox.Show(GetTranslatedString(TextKey.STRING_FIRMWARE_ERROR));
				return;
			}

			// A failed read shows the failure dialog, but construction goes on with the properties
			// unset.
			ServiceResult<ReadPasswordSettingsService> result = _device.PasswordsRead();

			if (result.Success)
			{
				ReadPasswordSettingsService pwResult = result.ReturnValue;
				if (_enteredPassword == null) _enteredPassword = pwResult.User1.Password.Value; // don't overwrite password entered by the user

				User1Password = pwResult.User1.Password.Value;

				#region Allow Device Menu Browse Access

				RequirePasswordToViewConfig = pwResult.User1.RequirePasswordToViewConfiguration;

				#endregion Allow Device Menu Browse Access

				User2Password = pwResult.User2.Password.Value;
				User2ViewConfig = pwResult.User2.AllowViewConfiguration;
				User2ChangeConfig = pwResult.User2.AllowChangeConfiguration;
				User2ChangeNetwork = pwResult.User2.AllowChangeNetworkSettings;

				User3Password = pwResult.User3.Password.Value;
				User3ViewConfig = pwResult.User3.AllowViewConfiguration;
				User3ChangeConfig = pwResult.User3.AllowChangeConfiguration;
				User3ChangeNetwork = pwResult.User3.AllowChangeNetworkSettings;
			}
			else
			{
				ShowDialog(new CommFailureVM(result));
			}

			_isCalvavo = !_device.RootVM.IsSC10;         

			// SC10 models never enable the per-user view checkbox, because _isCalvavo stays false and
			// the handler leaves this flag alone.
			if (_device.RootVM.IsSC10)
			{
                _viewConfigForUserEnabled = false; 
			}			

			// Subscribing before the first call means every later property change re-applies the
			// permission rules and refreshes `SaveCommand`.
			PropertyChanged += this_PropertyChanged;
			
			// An empty property name applies the rules once to the values just loaded.
			this_PropertyChanged(this, new PropertyChangedEventArgs(""));
			
			// Cleared last, so loaded and rule-adjusted values do not count as edits;
			// `OnLaunchNetworkPasswordMgr` asks for confirmation only when `Dirty` is set.
			Dirty = false;
		}

		/// <summary>
		/// Project mode: a null project throws. `RequirePasswordToViewConfig` is not set here and
		/// `_isCalvavo` keeps its default of true; `fb1` and `fbInfo` are only stored.
		/// </summary>
		public PasswordManagerVM(BinaryProject bp, FlexBlock1 fb1 = null, FlexBlockInfo fbInfo = null)
		{
			XmMode = true;
			
			if (bp == null) throw new Exception("Binary Project is null.");

			_binaryProject = bp;

			User1Password = _binaryProject.User1.Password.Value;
			User2Password = _binaryProject.User2.Password.Value;
			User2ChangeConfig = _binaryProject.User2.AllowChangeConfiguration;
			User2ChangeNetwork = _binaryProject.User2.AllowChangeNetworkSettings;
			User2ViewConfig = _binaryProject.User2.AllowViewConfiguration;

			User3Password = _binaryProject.User3.Password.Value;
			User3ChangeConfig = _binaryProject.User3.AllowChangeConfiguration;
			User3ChangeNetwork = _binaryProject.User3.AllowChangeNetworkSettings;
			User3ViewConfig = _binaryProject.User3.AllowViewConfiguration;

			_fBlock1 = fb1;
			_fBlockInfo = fbInfo;

			PropertyChanged += this_PropertyChanged;
			
			this_PropertyChanged(this, new PropertyChangedEventArgs(""));
			
			Dirty = false;
		}

		#endregion Constructors

		#region Private Methods

		/// <summary>
		/// Rules: change-config implies view-config, no view-config clears change-config, and
		/// without a view password both users may view. Example: Require false, User2 view false
		/// and change false ends with view true and change false.
		/// </summary>
		void this_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (User2ChangeConfig) User2ViewConfig = true;
			if (User3ChangeConfig) User3ViewConfig = true;

			if (User2ViewConfig == false) User2ChangeConfig = false;
			if (User3ViewConfig == false) User3ChangeConfig = false;

			if (RequirePasswordToViewConfig == false)
			{
				User2ViewConfig = true;
				User3ViewConfig = true;
				// Only Calvavo devices toggle the per-user view checkbox, disabling it while no
				// password is required to view.
				if (_isCalvavo) ViewConfigForUserEnabled = false;
			}
			else if (_isCalvavo) ViewConfigForUserEnabled = true;

			SaveCommand.RaiseCanExecuteChanged();
		}

		#endregion Private Methods

		#region Data

		private readonly XS26Device _device;

		/// <summary>
		/// Cleared once the reset info has been shown or a save has succeeded, both here and on
		/// `DeviceVM.NeedSetPassword`.
		/// </summary>
		private bool _needInfo;

		/// <summary>
		/// Set only in the save path that offers the binary file, and closed by `OnSaveBinary`.
		/// </summary>
		private CommProgressVM _currentProgressDialog;

		private uint _fBlockReadSize;

		#endregion Data

		#region Public Properties

		public bool ViewConfigForUserEnabled
		{
			get { return _viewConfigForUserEnabled; }
			set { Set(() => ViewConfigForUserEnabled, ref _viewConfigForUserEnabled, value); }
		}
		private bool _viewConfigForUserEnabled = true;

		public bool ChangeNetworkForUserEnabled
		{
			get { return _changeNetworkForUserEnabled; }
			set { Set(() => ChangeNetworkForUserEnabled, ref _changeNetworkForUserEnabled, value); }
		}
		private bool _changeNetworkForUserEnabled = true;

		public bool IsCalvavo
		{
			get { return _isCalvavo; }
			set { Set(() => IsCalvavo, ref _isCalvavo, value); }
		}
		private bool _isCalvavo = true;

		#endregion Public Properties

		#region Commands & Actions

		public StandardCommand CancelCommand
		{
			get
			{
				if (_cancelCommand == null)
				{
					_cancelCommand = new StandardCommand(OnClose);
				}
				return _cancelCommand;
			}
		}
		private StandardCommand _cancelCommand;

		private void OnClose()
		{
			// In project mode `Continue` is set false before closing, and the reset-info step is
			// skipped.
			if (XmMode)
			{
				Continue = false;
				Close();
				return;
			}

			Close();

			if (_needInfo)
			{
				ResetControllerInfoVM dialog = new ResetControllerInfoVM();
				ShowDialog(dialog);

				_needInfo = false;
				RootVM.DeviceVM.NeedSetPassword = false;
			}
		}

		public override ICommand CancelCloseCommand
		{
			get { return CancelCommand; }
		}

		public StandardCommand HelpCommand
		{
			get
			{
				if (_helpCommand == null)
				{
					// The help topic is chosen once, on first access, from the device family.
					if (RootVM.IsSC10) _helpCommand = new StandardCommand(() => RootVM.ShowHelp(HelpTopic.SC10_2_PASSWORD_MANAGER));
					else _helpCommand = new StandardCommand(() => RootVM.ShowHelp(HelpTopic.XS_SC26_PASSWORD_MANAGER)); 

				}
				return _helpCommand;
			}
		}
		private StandardCommand _helpCommand;

		public StandardCommand NetworkPasswordManagerCommand
		{
			get
			{
				if (_networkPasswordManagerCommand == null)
				{
                    _networkPasswordManagerCommand = new StandardCommand(OnLaunchNetworkPasswordMgr, CanLaunchNetworkPasswordMgr);
				}

				return _networkPasswordManagerCommand;
			}
		}
		private StandardCommand _networkPasswordManagerCommand;

		private bool CanLaunchNetworkPasswordMgr()
		{
			return true;
		}

		private void OnLaunchNetworkPasswordMgr()
		{
			NetworkPasswordManagerVM nwPasswordMgr;

			if (XmMode)
			{
				nwPasswordMgr = new NetworkPasswordManagerVM(_binaryProject);
				// In project mode the new dialog starts from this dialog's current values.
				nwPasswordMgr.CopyPasswordManagerSettings(this);
			}
			else
			{
				// On the device path unsaved edits are not passed on, so the user confirms before
				// they are dropped, and Cancel stays here.
				if (Dirty)
				{
					string message = GetTranslatedString(TextKey.STRING_YES_NO_CANCEL_MESSAGE);
					string title = GetTranslatedString(TextKey.STRING_CONFIRM);
					var result = System.Windows.Forms.MessageBox.Show(message, title, System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);

					if (System.Windows.Forms.DialogResult.Cancel == result)
					{
						return;
					}
				}

				nwPasswordMgr = new NetworkPasswordManagerVM(_device, _enteredPassword, _needInfo);
			}

			// The new dialog is shown first; this one closes afterwards.
			ShowDialog(nwPasswordMgr);
			Close();
		}

		public StandardCommand SaveCommand
		{
			get
			{
				if (_saveCommand == null)
				{
					_saveCommand = new StandardCommand(OnSave2, CanSave);
				}
				return _saveCommand;
			}
		}
		private StandardCommand _saveCommand;

		/// <summary>
		/// Sends the settings to the device and reports progress; in project mode they go into the
		/// binary project instead.
		/// </summary>
		public void OnSave2()
        {
			if (XmMode)
			{
				OnSendToXM();
				return;
			}
			// The dialog closes before the write starts; the settings are copied from its current
			// properties.
			Close();

			WritePasswordSettingsService settings = new WritePasswordSettingsService();
			settings.User1.Password.Value = User1Password;
			settings.User2.Password.Value = User2Password;
			settings.User2.AllowChangeConfiguration = User2ChangeConfig;
			settings.User2.AllowChangeNetworkSettings = User2ChangeNetwork;
			settings.User2.AllowViewConfiguration = User2ViewConfig;
			settings.User3.Password.Value = User3Password;
			settings.User3.AllowChangeConfiguration = User3ChangeConfig;
			settings.User3.AllowChangeNetworkSettings = User3ChangeNetwork;
			settings.User3.AllowViewConfiguration = User3ViewConfig;

			var operation = _device.PasswordsWrite2(settings, _enteredPassword);

			// `autoCloseOnCompletion: false` keeps the progress dialog open so the handler can
			// show the result and extra commands.
			CommProgressVM progressDialog = new CommProgressVM(operation, autoCloseOnCompletion: false);
			progressDialog.HeaderText = TextVM.FromTextKey(TextKey.STRING_PASSWORD_MANAGER);
			ShowDialog(progressDialog);

			operation.Completed += (s, e) =>
			{
				// Check for a restart request
				if (e.CompletionInfo.ServiceType == ServiceType.SYSTEM_RESET && e.CompletionInfo.CompletionType == ServiceCompletionType.REQUEST)
				{
					// A reset-request completion leaves the progress dialog unchanged.
					return;
				}

				if (e.Success)
				{
					if (_needInfo)
					{
						progressDialog.MessageAreaText = TextVM.FromTextKey(TextKey.STRING_NEW_PASSWORD_WILL);
						_currentProgressDialog = progressDialog;

						StandardCommand command = new StandardCommand(OnSaveBinary);
						command.Label = new KeyTextVM(TextKey.STRING_SAVE_BINARY_FILE);
						// The original first command is moved to the end after the new one.
						// Example: [Close] becomes [Save binary, Close].
						var oldCommand = progressDialog.Commands[0];
						progressDialog.Commands.Remove(oldCommand);
						progressDialog.Commands.Add(command);
						progressDialog.Commands.Add(oldCommand);

						_needInfo = false;
						RootVM.DeviceVM.NeedSetPassword = false;
					}
					else
					{
						progressDialog.MessageAreaText = TextVM.FromTextKey(TextKey.STRING_COMMUNICATION_SUCCESSFUL);
					}

					// The confirmed model receives the same values that were written, and
					// `HasPassword` is set.
					if (RootVM.ModelConfirmed != null && RootVM.ModelConfirmed.IsConfirmed)
					{
						RootVM.ModelConfirmed.IsSc10 = RootVM.IsSC10;
						RootVM.ModelConfirmed.User1.Password.Value = settings.User1.Password.Value;
						RootVM.ModelConfirmed.User2.Password.Value = settings.User2.Password.Value;
						RootVM.ModelConfirmed.User2.AllowChangeConfiguration = settings.User2.AllowChangeConfiguration;
						RootVM.ModelConfirmed.User2.AllowChangeNetworkSettings = settings.User2.AllowChangeNetworkSettings;
						RootVM.ModelConfirmed.User2.AllowViewConfiguration = settings.User2.AllowViewConfiguration;
						RootVM.ModelConfirmed.User3.Password.Value = settings.User3.Password.Value;
						RootVM.ModelConfirmed.User3.AllowChangeConfiguration = settings.User3.AllowChangeConfiguration;
						RootVM.ModelConfirmed.User3.AllowChangeNetworkSettings = settings.User3.AllowChangeNetworkSettings;
						RootVM.ModelConfirmed.User3.AllowViewConfiguration = settings.User3.AllowViewConfiguration;
						RootVM.ModelConfirmed.HasPassword = true;
					}

					// A system reset is allowed only after a successful write over Ethernet.
					if (RootVM.DeviceVM.IsEthernetConnection())
					{
						RootVM.AllowSystemReset = true;
					}
				}
				else
				{
					CommFailureVM dialog = new CommFailureVM(e);
					ShowDialog(dialog);
				}
			};
		}

		private void OnSaveBinary()
		{
			// Nothing is saved when there is no confirmed model.
			if (RootVM.ModelConfirmed == null) return;

			string fileName = RootVM.GetFileName();

			var fInfo = RootVM.DialogProvider.GetSaveFileConfirmed(RootVM.RecentFileProvider.LastDirectory, fileName);

			if (fInfo != null)
			{
				// An existing file is deleted before the confirmed model is written.
				if (fInfo.Exists) fInfo.Delete();

				RootVM.ModelConfirmed.WriteToFile(fInfo);

				// The progress dialog closes only when a file was chosen; cancelling the file
				// dialog leaves it open.
				_currentProgressDialog.Close();
			}
		}

		#endregion Commands & Actions

		public bool UsbOnly
		{
			get { return _UsbOnly; }
			set { Set(() => UsbOnly, ref _UsbOnly, value); }
		}
		private bool _UsbOnly;
	}
}
