/*
 * Edits the network passwords and permissions of three users, either on a connected device or in a
 * loaded binary project. The device constructor starts an asynchronous read of the password
 * settings and the flex block, while the project constructor copies the same values from the
 * project. A handler on this object's own PropertyChanged keeps each user's view and change
 * permissions consistent; it is subscribed and then run once at construction. A password is set
 * through a reused NetworkPasswordSetVM, whose "Password" notification stores the value from
 * FlexBlock1.CalculateHashHex into the flex block. Saving writes the settings and the flex block
 * in one device call and reports progress in a separate dialog.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Input;
using CALVAVO.Model.Services;
using CALVAVO.Device;
using CALVAVO.Language;
using CALVAVO.ViewModel.Communication;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs
{
  public class NetworkPasswordManagerVM : PasswordManagerBase
  {
    /// <summary>
    /// Set only by the device constructor; it stays null in project mode, where XmMode keeps every
    /// device call from running.
    /// </summary>
    private readonly XS26Device _device;
    /// <summary>
    /// When true, closing this dialog or a successful save clears the device's NeedSetPassword
    /// flag; it is then set to false so this happens once.
    /// </summary>
    private bool _needInfo;
    /// <summary>
    /// Set only after a successful save while _needInfo is true, so OnSaveBinary can close that
    /// progress dialog once the file is written.
    /// </summary>
    private CommProgressVM _currentProgressDialog;
    /// <summary>
    /// Created on the first password request and reused for every later user, so its
    /// PropertyChanged handler is subscribed only once.
    /// </summary>
    public NetworkPasswordSetVM PasswordSetVM;
    private bool _isDataLoading;
    private StandardCommand _cancelCommand;
    private StandardCommand _helpCommand;
    private StandardCommand _saveCommand;
    private StandardCommand _PasswordManagerCommand;
    private StandardCommand<int> _SetPassword1Command;
    /// <summary>
    /// All three flags start true; the device constructor sets _viewConfigForUserEnabled and
    /// _isCalvavo to false for an SC10 device.
    /// </summary>
    bool _viewConfigForUserEnabled = true;
    bool _changeNetworkForUserEnabled = true;
    bool _isCalvavo = true;

    public bool IsDataLoading
    {
      get
      {
        return this._isDataLoading;
      }
      set
      {
        this.Set(() => this.IsDataLoading, ref this._isDataLoading, value);
      }
    }

    /// <summary>
    /// With a null device only a message is shown: nothing is read and the permission handler is
    /// never subscribed.
    /// </summary>
    public NetworkPasswordManagerVM(XS26Device device, string enteredPassword, bool needInfo = false)
    {
      this._device = device;
      this._enteredPassword = enteredPassword;
      this._needInfo = needInfo;
      if (this._device == null)
      {
        MessageBox.Show(ViewModelBase.GetTranslatedString(TextKey.PasswordNeeded, null));
      }
      else
      {
        // Not awaited, so the constructor continues once the read reaches its first await; the
        // loaded values arrive later through the property setters.
        this.GetSettingsFromServices();
        // Only an CALVAVO device lets the "require password to view configuration" flag drive whether
        // the per-user view options are enabled.
        this._isCalvavo = !this._device.RootVM.IsSC10;
        if (this._device.RootVM.IsSC10)
          this._viewConfigForUserEnabled = false;
        // The empty property name in the manual call lets the permission rules act on the default
        // values before any data has loaded.
        this.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.this_PropertyChanged);
        this.this_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(""));
      }
    }

    /// <summary>
    /// Project mode: values come from the binary project, and the handler is subscribed only after
    /// they are copied, so the rules run once over the finished set.
    /// </summary>
    public NetworkPasswordManagerVM(BinaryProject bp)
    {
      this.XmMode = true;
      this._binaryProject = bp;
      this.User1Password = this._binaryProject.User1.Password.Value;
      this.User2Password = this._binaryProject.User2.Password.Value;
      this.User2ChangeConfig = this._binaryProject.User2.AllowChangeConfiguration;
      this.User2ChangeNetwork = this._binaryProject.User2.AllowChangeNetworkSettings;
      this.User2ViewConfig = this._binaryProject.User2.AllowViewConfiguration;
      this.User3Password = this._binaryProject.User3.Password.Value;
      this.User3ChangeConfig = this._binaryProject.User3.AllowChangeConfiguration;
      this.User3ChangeNetwork = this._binaryProject.User3.AllowChangeNetworkSettings;
      this.User3ViewConfig = this._binaryProject.User3.AllowViewConfiguration;
      this.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.this_PropertyChanged);
      this.this_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(""));
      this._fBlock1 = this._binaryProject.flexBlock1;
      // The HasPassword flags come from the password bytes in the project's flex block, not from
      // the password strings.
      this.User1HasPassword = FlexBlock1.HasPassword(this._fBlock1.PswdBytesUser1);
      this.User2HasPassword = FlexBlock1.HasPassword(this._fBlock1.PswdBytesUser2);
      this.User3HasPassword = FlexBlock1.HasPassword(this._fBlock1.PswdBytesUser3);
      this.IsDataLoading = false;
      this.Dirty = false;
      // An empty FlexBlockInfo, which is later passed to PasswordManagerVM if the USB password
      // manager is opened.
      this._fBlockInfo = new FlexBlockInfo();
    }

    /// <summary>
    /// async void: exceptions here are not returned to the constructor that started this method.
    /// </summary>
    private async void GetSettingsFromServices()
    {
      this.IsDataLoading = true;
      // Task.Run keeps the blocking device read off the calling thread; the await resumes on the
      // captured context, so the property setters that follow run there.
      ServiceResult<ReadPasswordSettingsService> passwordSettingsResult = await Task.Run<ServiceResult<ReadPasswordSettingsService>>(() => this._device.PasswordsRead());
      if (passwordSettingsResult.Success)
      {
        ReadPasswordSettingsService returnValue = passwordSettingsResult.ReturnValue;
        // When the caller gave no password, User1's password read from the device becomes
        // _enteredPassword, which is later passed to PasswordManagerVM.
        if (this._enteredPassword == null)
          this._enteredPassword = returnValue.User1.Password.Value;
        this.User1Password = returnValue.User1.Password.Value;
        this.RequirePasswordToViewConfig = returnValue.User1.RequirePasswordToViewConfiguration;
        this.User2Password = returnValue.User2.Password.Value;
        this.User2ViewConfig = returnValue.User2.AllowViewConfiguration;
        this.User2ChangeConfig = returnValue.User2.AllowChangeConfiguration;
        this.User2ChangeNetwork = returnValue.User2.AllowChangeNetworkSettings;
        this.User3Password = returnValue.User3.Password.Value;
        this.User3ViewConfig = returnValue.User3.AllowViewConfiguration;
        this.User3ChangeConfig = returnValue.User3.AllowChangeConfiguration;
        this.User3ChangeNetwork = returnValue.User3.AllowChangeNetworkSettings;
      }
      else
        this.ShowDialog(new CommFailureVM(passwordSettingsResult));
      ServiceResult<ReadFlexBlockService> readBlock = await Task.Run<ServiceResult<ReadFlexBlockService>>(() => this._device.FlexBlocksRead());
      if (readBlock.Success)
      {
        // A Cid above MAX_SUPPORT_CID only triggers a warning message box; loading continues.
        if (readBlock.ReturnValue.FBlockInfo.Cid > FlexBlock1.MAX_SUPPORT_CID)
        {
          string messageBoxText = ViewModelBase.GetTranslatedString(TextKey.PasswordMaximumLimitation, null);
          string caption = ViewModelBase.GetTranslatedString(TextKey.IgnoreTheLimitationConfirm, null);
          MessageBox.Show(messageBoxText, caption);
        }
        ReadFlexBlockService returnValue = readBlock.ReturnValue;
        // A false result means the block length was rejected; the dialog closes and the method
        // returns instead of using a partial block.
        if (this._fBlock1.SetBlock1Buffer(returnValue.FlexBlock, returnValue.FlexBlockSize))
        {
          this._fBlock1.ParseBuffer();
          this._fBlock1.SetBlockInfo(readBlock.ReturnValue.FBlockInfo);
          // The HasPassword flags are taken from the parsed block bytes, not from the settings
          // read above.
          this.User1HasPassword = FlexBlock1.HasPassword(this._fBlock1.PswdBytesUser1);
          this.User2HasPassword = FlexBlock1.HasPassword(this._fBlock1.PswdBytesUser2);
          this.User3HasPassword = FlexBlock1.HasPassword(this._fBlock1.PswdBytesUser3);
          this._fBlockInfo = returnValue.FBlockInfo;
        }
        else
        {
          this.ShowDialog(new CommFailureVM(readBlock));
          this.Close();
          return;
        }
      }
      else
      {
        // This path closes the dialog but does not return, so IsDataLoading and Dirty are still
        // reset below.
        this.ShowDialog(new CommFailureVM(readBlock));
        this.Close();
      }
      // Dirty is cleared after every loaded value has been assigned.
      this.IsDataLoading = false;
      this.Dirty = false;
    }

    /// <summary>
    /// Order matters: change permission first forces view permission on, and only then does a
    /// missing view permission clear change permission. Example: User2ChangeConfig true with
    /// User2ViewConfig false ends with both true. With RequirePasswordToViewConfig false, both view
    /// flags are forced to true.
    /// </summary>
    private void this_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (this.User2ChangeConfig)
        this.User2ViewConfig = true;
      if (this.User3ChangeConfig)
        this.User3ViewConfig = true;
      if (!this.User2ViewConfig)
        this.User2ChangeConfig = false;
      if (!this.User3ViewConfig)
        this.User3ChangeConfig = false;
      // With no password needed to view configuration, every user can view, so the CALVAVO view
      // checkboxes are disabled.
      if (!this.RequirePasswordToViewConfig)
      {
        this.User2ViewConfig = true;
        this.User3ViewConfig = true;
        if (this._isCalvavo)
          this.ViewConfigForUserEnabled = false;
      }
      else if (this._isCalvavo)
      {
        this.ViewConfigForUserEnabled = true;
      }
      // Makes the Save button query CanSave again after every property change.
      this.SaveCommand.RaiseCanExecuteChanged();
    }

    public override ICommand CancelCloseCommand
    {
      get
      {
        return this.CancelCommand;
      }
    }

    public StandardCommand CancelCommand
    {
      get
      {
        if (this._cancelCommand == null)
          this._cancelCommand = new StandardCommand(new Action(this.OnClose));
        return this._cancelCommand;
      }
    }

    /// <summary>
    /// In project mode Continue is set to false before closing. In device mode, a pending _needInfo
    /// shows the reset-controller information once and clears NeedSetPassword.
    /// </summary>
    private void OnClose()
    {
      if (this.XmMode)
      {
        this.Continue = false;
        this.Close();
      }
      else
      {
        this.Close();
        if (!this._needInfo)
          return;
        ResetControllerInfoVM resetControllerInfoVm = new ResetControllerInfoVM();
        this.ShowDialog(resetControllerInfoVm);
        this._needInfo = false;
        this.RootVM.DeviceVM.NeedSetPassword = false;
      }
    }

    public StandardCommand HelpCommand
    {
      get
      {
        if (this._helpCommand == null)
        {
          // The help topic is chosen by device type on first access and cached with the command.
          if (this.RootVM.IsSC10)
            this._helpCommand = new StandardCommand(() => this.RootVM.ShowHelp(HelpTopic.SC10_2_PASSWORD_MANAGER));
          else
            this._helpCommand = new StandardCommand(() => this.RootVM.ShowHelp(HelpTopic.XS_SC26_PASSWORD_MANAGER));
        }
        return this._helpCommand;
      }
    }

    public StandardCommand SaveCommand
    {
      get
      {
        if (this._saveCommand == null)
          this._saveCommand = new StandardCommand(new Action(this.OnSave2), new Func<bool>(this.CanSave));
        return this._saveCommand;
      }
    }

    public bool CanSave()
    {
      return true;
    }

    /// <summary>
    /// The dialog closes first; both the password settings and the flex block, with its hashed
    /// passwords, go in a single write, and progress is shown in a separate dialog. In project
    /// mode the settings go into the binary project instead.
    /// </summary>
    public void OnSave2()
    {
      if (this.XmMode)
      {
        // Project mode hands the values to OnSendToXM and sends nothing to the device.
        this.OnSendToXM();
        return;
      }
      this.Close();
      WritePasswordSettingsService pswdService = new WritePasswordSettingsService();
      pswdService.User1.Password.Value = this.User1Password;
      pswdService.User2.Password.Value = this.User2Password;
      pswdService.User2.AllowChangeConfiguration = this.User2ChangeConfig;
      pswdService.User2.AllowChangeNetworkSettings = this.User2ChangeNetwork;
      pswdService.User2.AllowViewConfiguration = this.User2ViewConfig;
      pswdService.User3.Password.Value = this.User3Password;
      pswdService.User3.AllowChangeConfiguration = this.User3ChangeConfig;
      pswdService.User3.AllowChangeNetworkSettings = this.User3ChangeNetwork;
      pswdService.User3.AllowViewConfiguration = this.User3ViewConfig;
      WriteFlexBlockService fBlkService = new WriteFlexBlockService();
      // Must run before SetFlexBlock, which is given _fBlock1.BlockData with the fixed size
      // FLEX_BLOCK_1_SIZE.
      this.FixFlexBlockDataForWrite();
      fBlkService.SetFlexBlock(this._fBlockInfo, this._fBlock1.BlockData, FlexBlock1.FLEX_BLOCK_1_SIZE);
      // User1's password is passed again alongside both service objects.
      Communication.CommProgress<object> commProgress = this._device.NetworkPasswordsWrite2(pswdService, fBlkService, this.User1Password);
      CommProgressVM progressDialog = new CommProgressVM(commProgress, false);
      progressDialog.HeaderText = Text.TextVM.FromTextKey(TextKey.PasswordSettings);
      progressDialog.AllowResetAfterClose = true;
      this.ShowDialog(progressDialog);
      commProgress.Completed += (s, e) =>
      {
        // A failure completion of the password settings write returns here, so it neither shows a
        // failure dialog nor updates the confirmed model.
        if (e.CompletionInfo.ServiceType == ServiceType.PASSWORD_SETTINGS_WRITE && e.CompletionInfo.CompletionType == ServiceCompletionType.FAILURE)
          return;
        if (e.Success)
        {
          if (this._needInfo)
          {
            progressDialog.MessageAreaText = Text.TextVM.FromTextKey(TextKey.WritePasswordSettings);
            this._currentProgressDialog = progressDialog;
            // The Save button goes in front of the existing first command: that command is
            // removed, Save is added, and the removed command is added back. Example: [Close]
            // becomes [Save, Close].
            StandardCommand standardCommand = new StandardCommand(new Action(this.OnSaveBinary));
            standardCommand.Label = new Text.KeyTextVM(TextKey.Save);
            ICommand command = progressDialog.Commands[0];
            progressDialog.Commands.Remove(command);
            progressDialog.Commands.Add(standardCommand);
            progressDialog.Commands.Add(command);
            this._needInfo = false;
            this.RootVM.DeviceVM.NeedSetPassword = false;
          }
          else
            progressDialog.MessageAreaText = Text.TextVM.FromTextKey(TextKey.MessageSent);
          // Copies the values that were written into the confirmed model, so a later binary save
          // by OnSaveBinary contains them.
          if (this.RootVM.ModelConfirmed != null && this.RootVM.ModelConfirmed.IsConfirmed)
          {
            this.RootVM.ModelConfirmed.IsSc10 = this.RootVM.IsSC10;
            this.RootVM.ModelConfirmed.User1.Password.Value = pswdService.User1.Password.Value;
            this.RootVM.ModelConfirmed.User2.Password.Value = pswdService.User2.Password.Value;
            this.RootVM.ModelConfirmed.User2.AllowChangeConfiguration = pswdService.User2.AllowChangeConfiguration;
            this.RootVM.ModelConfirmed.User2.AllowChangeNetworkSettings = pswdService.User2.AllowChangeNetworkSettings;
            this.RootVM.ModelConfirmed.User2.AllowViewConfiguration = pswdService.User2.AllowViewConfiguration;
            this.RootVM.ModelConfirmed.User3.Password.Value = pswdService.User3.Password.Value;
            this.RootVM.ModelConfirmed.User3.AllowChangeConfiguration = pswdService.User3.AllowChangeConfiguration;
            this.RootVM.ModelConfirmed.User3.AllowChangeNetworkSettings = pswdService.User3.AllowChangeNetworkSettings;
            this.RootVM.ModelConfirmed.User3.AllowViewConfiguration = pswdService.User3.AllowViewConfiguration;
            this.RootVM.ModelConfirmed.HasPassword = true;
            this.RootVM.ModelConfirmed.flexBlock1 = this._fBlock1;
          }
          // System reset is allowed only over an Ethernet connection; for other connections the
          // handler returns here.
          if (!this.RootVM.DeviceVM.IsEthernetConnection())
            return;
          this.RootVM.AllowSystemReset = true;
        }
        else
        {
          // Failures other than the one filtered at the top of this handler are shown with a
          // failure dialog.
          CommFailureVM commFailureVm = new CommFailureVM(e);
          this.ShowDialog(commFailureVm);
        }
      };
    }

    /// <summary>
    /// Returns without closing the progress dialog when there is no confirmed model or the save
    /// dialog returns null. An existing file is deleted before the model is written.
    /// </summary>
    private void OnSaveBinary()
    {
      if (this.RootVM.ModelConfirmed == null)
        return;
      string fileName = this.RootVM.GetFileName();
      System.IO.FileInfo saveFileConfirmed = this.RootVM.DialogProvider.GetSaveFileConfirmed(this.RootVM.RecentFileProvider.LastDirectory, fileName);
      if (saveFileConfirmed == null)
        return;
      if (saveFileConfirmed.Exists)
        saveFileConfirmed.Delete();
      this.RootVM.ModelConfirmed.WriteToFile(saveFileConfirmed);
      this._currentProgressDialog.Close();
    }

    public bool ViewConfigForUserEnabled
    {
      get
      {
        return this._viewConfigForUserEnabled;
      }
      set
      {
        this.Set(() => this.ViewConfigForUserEnabled, ref this._viewConfigForUserEnabled, value);
      }
    }

    public bool ChangeNetworkForUserEnabled
    {
      get
      {
        return this._changeNetworkForUserEnabled;
      }
      set
      {
        this.Set(() => this.ChangeNetworkForUserEnabled, ref this._changeNetworkForUserEnabled, value);
      }
    }

    public bool IsCalvavo
    {
      get
      {
        return this._isCalvavo;
      }
      set
      {
        this.Set(() => this.IsCalvavo, ref this._isCalvavo, value);
      }
    }

    public StandardCommand USBPasswordManagerCommand
    {
      get
      {
        if (this._PasswordManagerCommand == null)
          this._PasswordManagerCommand = new StandardCommand(new Action(this.OnLaunchUSBPasswordMgr), new Func<bool>(this.CanLaunchUSBPasswordMgr));
        return this._PasswordManagerCommand;
      }
    }

    private bool CanLaunchUSBPasswordMgr()
    {
      return true;
    }

    /// <summary>
    /// Project mode hands over the project, the block, its info and the current settings. Device
    /// mode first asks before discarding unsaved changes, and Cancel keeps this dialog open. In
    /// both modes this dialog is closed after ShowDialog.
    /// </summary>
    private void OnLaunchUSBPasswordMgr()
    {
      if (this.XmMode)
      {
        PasswordManagerVM passwordManagerVm = new PasswordManagerVM(this._binaryProject, this._fBlock1, this._fBlockInfo);
        passwordManagerVm.CopyPasswordManagerSettings(this);
        this.ShowDialog(passwordManagerVm);
        this.Close();
      }
      else
      {
        if (this.Dirty && MessageBox.Show(ViewModelBase.GetTranslatedString(TextKey.DontSaveTheChanges, null), ViewModelBase.GetTranslatedString(TextKey.ChangeManagementCaption, this.RootVM.CurrentLanguage), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
          return;
        PasswordManagerVM passwordManagerVm = new PasswordManagerVM(this._device, this._enteredPassword, this._needInfo);
        this.ShowDialog(passwordManagerVm);
        this.Close();
      }
    }

    public StandardCommand<int> SetNetworkPassword1Command
    {
      get
      {
        if (this._SetPassword1Command == null)
          this._SetPassword1Command = new StandardCommand<int>(new Action<int>(this.OnLaunchPassword1Set));
        return this._SetPassword1Command;
      }
    }

    /// <summary>
    /// The first call creates the child dialog for userNum and subscribes to it. Later calls switch
    /// UserNumber and clear its confirmation flag, while the last validated password stays in it.
    /// </summary>
    private void OnLaunchPassword1Set(int userNum)
    {
      if (this.PasswordSetVM == null)
      {
        this.PasswordSetVM = new NetworkPasswordSetVM(userNum, this._fBlock1);
        this.PasswordSetVM.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.PasswordSetVM_PropertyChanged);
      }
      else
      {
        this.PasswordSetVM.UserNumber = userNum;
        this.PasswordSetVM.ResetStates();
      }
      this.ShowDialog(this.PasswordSetVM);
    }

    private void PasswordSetVM_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // Only the child's "Password" notification, which is raised on OK, is handled.
      if (!(e.PropertyName == "Password"))
        return;
      NetworkPasswordSetVM passwordSetVm = (NetworkPasswordSetVM) sender;
      // User numbers 1 to 3 map to _networkPassword indexes 0 to 2 and to the matching
      // PswdBytesUser field; any other number is ignored and leaves Dirty unchanged.
      if (passwordSetVm.UserNumber == 1)
      {
        this._networkPassword[0] = passwordSetVm.UserPassword;
        this._fBlock1.PswdBytesUser1 = FlexBlock1.CalculateHashHex(this._networkPassword[0]);
        this.User1HasPassword = true;
        this.Dirty = true;
      }
      else if (passwordSetVm.UserNumber == 2)
      {
        this._networkPassword[1] = passwordSetVm.UserPassword;
        this._fBlock1.PswdBytesUser2 = FlexBlock1.CalculateHashHex(this._networkPassword[1]);
        this.User2HasPassword = true;
        this.Dirty = true;
      }
      else
      {
        if (passwordSetVm.UserNumber != 3)
          return;
        this._networkPassword[2] = passwordSetVm.UserPassword;
        this._fBlock1.PswdBytesUser3 = FlexBlock1.CalculateHashHex(this._networkPassword[2]);
        this.User3HasPassword = true;
        this.Dirty = true;
      }
    }
  }
}
