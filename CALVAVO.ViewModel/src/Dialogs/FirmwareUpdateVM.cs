/*
 * Lets the user pick an encrypted firmware package, unpack it, check it against the connected
 * device and install it. Browse passes the path to a worker task that decrypts the file into
 * memory, opens it as a zip, extracts the .boot entry with a password and parses it into
 * _bootFileReader. That reader's FirmwareBootFile is then used by both the compatibility check and
 * the install. Installing first passes a device password prompt, then reads the configuration
 * state and stored User1 password before starting the update. Progress from the check and the
 * install flows through Progress_ProgressChanged into this view model and one shared
 * GeneralProgressDialogVM.
 */
#region Using directives

using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;

using CALVAVO.GaldeNo;
using CALVAVO.Common;
using CALVAVO.Device;
using CALVAVO.Language;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Communication;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.FirmwareDownload;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;
using Ionic.Zip;

#endregion

namespace CALVAVO.ViewModel.Dialogs
{
  public class FirmwareUpdateVM : DialogBase
  {
    /// <summary>
    /// Supplied by the constructor; after a successful install it is used to restart the device
    /// with ResetSystem.
    /// </summary>
    readonly DeviceManagerVM _deviceManager;
  
    private string _availableFwInfoText = "";
    public string AvailableFwInfoText
    {
      get { return _availableFwInfoText; }
      set { Set(() => AvailableFwInfoText, ref _availableFwInfoText, value); }
    }

    private TextVM _firmwareStatusText = TextVM.FromTextKey(TextKey.EMPTY);
    public TextVM FirmwareStatusText
    {
      get { return _firmwareStatusText; }
      set { Set(() => FirmwareStatusText, ref _firmwareStatusText, value); }
    }

    /// <summary>
    /// Cleared at the start of OnProcessFirmwareFile and set to the parsed boot file's Version only
    /// when parsing succeeds.
    /// </summary>
    private string _availableFwVersionText = "3.0.0";
    public string AvailableFwVersionText
    {
      get { return _availableFwVersionText; }
      set { Set(() => AvailableFwVersionText, ref _availableFwVersionText, value); }
    }

    /// <summary>
    /// Replaced in the constructor by the device's MicroCVersion text.
    /// </summary>
    private string _currentFwVersionText = "3.0.0";
    public string CurrentFwVersionText
    {
      get { return _currentFwVersionText; }
      set { Set(() => CurrentFwVersionText, ref _currentFwVersionText, value); }
    }

    /// <summary>
    /// True from the moment InstallFirmware starts the update until its Completed handler handles a
    /// timeout or a success.
    /// </summary>
    private bool _isFirmwareUpdateInProgress;
    public bool IsFirmwareUpdateInProgress
    {
      get { return _isFirmwareUpdateInProgress; }
      set { Set(() => IsFirmwareUpdateInProgress, ref _isFirmwareUpdateInProgress, value); }
    }

    /// <summary>
    /// Set together with AllowFirmwareUpdate once a file has parsed. AllowFirmwareUpdate is cleared
    /// again if the device reports the file as not compatible, while this flag stays true.
    /// </summary>
    private bool _selectedFirmwareFileReady;
    public bool SelectedFirmwareFileReady
    {
      get { return _selectedFirmwareFileReady; }
      set { Set(() => SelectedFirmwareFileReady, ref _selectedFirmwareFileReady, value); }
    }

    /// <summary>
    /// True only while OnBrowseFileAsync's worker task is running.
    /// </summary>
    private bool _isLoadingFirmwareFile;
    public bool IsLoadingFirmwareFile
    {
      get { return _isLoadingFirmwareFile; }
      set { Set(() => IsLoadingFirmwareFile, ref _isLoadingFirmwareFile, value); }
    }

    private int _progressValue;
    public int ProgressValue
    {
      get { return _progressValue; }
      set { Set(() => ProgressValue, ref _progressValue, value); }
    }

    private string _progressTextValue = "";
    public string ProgressTextValue
    {
      get { return _progressTextValue; }
      set { Set(() => ProgressTextValue, ref _progressTextValue, value); }
    }

    private bool _allowFirmwareUpdate;
    public bool AllowFirmwareUpdate
    {
      get { return _allowFirmwareUpdate; }
      set { Set(() => AllowFirmwareUpdate, ref _allowFirmwareUpdate, value); }
    }

    /// <summary>
    /// progressDlg is created lazily by the first progress report or by InstallFirmware, and is
    /// then reused. _progressDlgShowing makes sure ShowDialog is called for it only once until the
    /// install's Completed handler closes it and resets the flag.
    /// </summary>
    GeneralProgressDialogVM progressDlg;
    bool _progressDlgShowing = false;
    private void ProgressReset()
    {
      ProgressTextValue = "";
      ProgressValue = 0;
      if (progressDlg != null)
        progressDlg.ProgressReset();
    }

    /// <summary>
    /// Receives reports from the Progress&lt;ProgressReportArg&gt; created in
    /// CheckFirmwareCompatibility or InstallFirmware. Progress&lt;T&gt; raises ProgressChanged on
    /// the synchronization context captured when it was constructed, so these updates run there
    /// rather than on the worker thread.
    /// </summary>
    private void Progress_ProgressChanged(object sender, ProgressReportArg e)
    {
      // A negative percentage leaves ProgressValue at its previous value, while the text is still
      // updated.
      if(e.PercentageComplete >= 0)
        ProgressValue = (int)e.PercentageComplete;
      ProgressTextValue = GetProgressString(e);
      // Created here when no earlier report or install has done so, so the first report of a
      // compatibility check also creates the dialog.
      if (progressDlg == null)
        progressDlg = new GeneralProgressDialogVM();
      if (progressDlg != null)
        progressDlg.SetProgress(ProgressTextValue, (int)e.PercentageComplete);
      // The dialog is shown only on the first report; later reports just update its text and
      // value.
      if(!_progressDlgShowing)
      {
        ShowDialog(progressDlg);
        _progressDlgShowing = true;
      }
    }

    /// <summary>
    /// Maps the report's MsgEnum to a translated stage text. PGMSG_START_UPDATE and any code not
    /// listed return the device's LastStatus unchanged.
    /// </summary>
    string GetProgressString(ProgressReportArg progArg)
    {
      if (progArg.MsgEnum == (long)ProgressReportArg.ProgressMsg.PGMSG_START_UPDATE)
        return progArg.LastStatus;
      if (progArg.MsgEnum == (long)ProgressReportArg.ProgressMsg.PGMSG_PREPARING_CONTROLLER)
      {
        // Unlocking device...
        return GetTranslatedString(TextKey.UNLOCKING_DEVICE, this.RootVM.CurrentLanguage);
      }
      if (progArg.MsgEnum == (long)ProgressReportArg.ProgressMsg.PGMSG_WRITE_FW_NUMBER)
      {
        // Receiving firmware...
        return GetTranslatedString(TextKey.RECEIVING_FIRMWARE, this.RootVM.CurrentLanguage);
      }
      if (progArg.MsgEnum == (long)ProgressReportArg.ProgressMsg.PG_WRITING_FIRMWARE_FLASH_RANGE)
      {
        // Validating firmware...
        return GetTranslatedString(TextKey.VALIDATING_FIRMWARE, this.RootVM.CurrentLanguage);
      }
      if (progArg.MsgEnum == (long)ProgressReportArg.ProgressMsg.PGMSG_FIRMWARE_WRITE_PAGE_DONE)
      {
        // Programming...
        return GetTranslatedString(TextKey.PROGRAMMING_DEVICE, this.RootVM.CurrentLanguage);
      }
      if (progArg.MsgEnum == (long)ProgressReportArg.ProgressMsg.PGMSG_EXITING_FIRMWARE_UPDATE)
      {
        // Informing the device that firmware download is complete
        return GetTranslatedString(TextKey.INFORMING_DEVICE_THAT_DOWNLOAD_COMPLETE, this.RootVM.CurrentLanguage);
      }
      if (progArg.MsgEnum == (long)ProgressReportArg.ProgressMsg.PGMSG_WRIG_FIRMWARE_FLASH_RANGE_DONE)
      {
        // Realllocating reserved area ...
        return GetTranslatedString(TextKey.FIRMWAREDOWNLOAD_REALLOCATING, this.RootVM.CurrentLanguage);
      }
      // Only the text after the last space in LastStatus is appended to the translated label; for
      // LastStatus "Verifying 42%", s is "42%". With no space, LastIndexOf returns -1, the start
      // index becomes 0 and the whole LastStatus is appended.
      if (progArg.MsgEnum == (long)ProgressReportArg.ProgressMsg.PGMSG_CRC_FIRMWARE)
      {
        // Verifying main area
        string s = progArg.LastStatus.Substring(progArg.LastStatus.LastIndexOf(' ') + 1);
        return GetTranslatedString(TextKey.FRIMWAREDOWNLOAD_VERIFYING_MAIN_AREA, this.RootVM.CurrentLanguage) + s;
      }
      if (progArg.MsgEnum == (long)ProgressReportArg.ProgressMsg.PGMSG_RESETING_DEVICE_UPDATE)
      {
        // Restarting the device
        return GetTranslatedString(TextKey.FIRMWAREDOWNLOAD_RESETTING, this.RootVM.CurrentLanguage);
      }
      if (progArg.MsgEnum == (long)ProgressReportArg.ProgressMsg.PGMSG_FIRMWARE_INSTALLED)
      {
        // Finished more or less
        return GetTranslatedString(TextKey.FIRMWAREDOWNLOAD_COMPLETE_MORE_OR_LESS, this.RootVM.CurrentLanguage);
      }
      if (progArg.MsgEnum == (long)ProgressReportArg.ProgressMsg.PGMSG_FIRMWARE_INSTALLED_FAILED)
      {
        return GetTranslatedString(TextKey.FIRMWAREDOWNLOAD_FAILED, this.RootVM.CurrentLanguage);
      }
      return progArg.LastStatus;
    }

    #region Properties
    private CALVAVO.Model.Services.ReadModelInformationService _modelInformation;
    public CALVAVO.Model.Services.ReadModelInformationService ModelInformation
    {
      get
      {
        return _modelInformation;
      }
      private set
      {
        Set(() => ModelInformation, ref _modelInformation, value);
      }
    }

    #endregion

    #region Construction
    /// <summary>
    /// Both arguments are required, and an ArgumentNullException is thrown for either null. The
    /// current version is written to the backing field directly, so no change notification is
    /// raised during construction.
    /// </summary>
    public FirmwareUpdateVM(DeviceManagerVM deviceManager, ReadModelInformationService modelInformation)
    {
      _deviceManager = deviceManager ?? throw new ArgumentNullException("deviceManager");
      _modelInformation = modelInformation ?? throw new ArgumentNullException("modelInformation");
      // One reader serves every file chosen while the dialog is open, and both the check and the
      // install read its FirmwareBootFile.
      _bootFileReader = new FirmwareBootFileReader();
      IsLoadingFirmwareFile = false;

      if (ModelInformation != null)
        _currentFwVersionText = ModelInformation.MicroCVersion.AsText;
      else
        _currentFwVersionText = "Unknown";
    }
    #endregion

    FirmwareBootFileReader _bootFileReader;

    #region Command

    #region BrowseCommand
    private StandardCommand _browseCommand;
    /// <summary>
    /// Created on first access and reused afterwards.
    /// </summary>
    public StandardCommand BrowseCommand { get { return _browseCommand ?? (_browseCommand = new StandardCommand(Browse)); } }
    #endregion

    #region ReverCommand
    private StandardCommand _revertCommand;
    public StandardCommand RevertCommand { get { return _revertCommand ?? (_revertCommand = new StandardCommand(Revert)); } }

    public void Revert()
    {
      if (progressDlg == null)
      {
        progressDlg = new GeneralProgressDialogVM();
        progressDlg.SetProgress("Testing", 75);
      }
      ShowDialog(progressDlg);
    }
    #endregion

    #region OnGetReadOnlyFilePath
    /// <summary>
    /// Shows a file picker for .bfp, .zip and .boot files, with an all-files option. FilterIndex is
    /// 1-based, so 1 selects the boot-files filter. On OK the path goes to OnBrowseFileAsync, whose
    /// task is not awaited, so Browse returns while the file is still being processed.
    /// </summary>
    public void Browse()
    {
      string fileName = string.Empty;

      using (var browser = new OpenFileDialog())
      {
        browser.Filter = "boot files (*.bfp; *.zip; *.boot)|*.bfp;*.zip;*.boot|All files (*.*)|*.*";
        browser.FilterIndex = 1;
        browser.RestoreDirectory = true;

        if (browser.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
          fileName = browser.FileName;
          OnBrowseFileAsync(fileName);
        }
      }
    }

    /// <summary>
    /// IsLoadingFirmwareFile stays true while OnProcessFirmwareFile runs on a thread-pool thread;
    /// the method resumes after the await to clear it.
    /// </summary>
    public async Task OnBrowseFileAsync(string filePath)
    {
      IsLoadingFirmwareFile = true;
      await Task.Run(() => {
          OnProcessFirmwareFile(filePath);
          });
      IsLoadingFirmwareFile = false;
    }

    /// <summary>
    /// Runs decrypt, unzip, extract and parse in that order. If any of them throws, the message is
    /// shown and the method returns, so the version and info texts stay empty and the allow flags
    /// keep their earlier values.
    /// </summary>
    public void OnProcessFirmwareFile(string filePath)
    {
      AvailableFwInfoText = "";
      AvailableFwVersionText = "";
      string esWord = GetEsWord();
      try
      {
        MemoryStream decryptedStream = DecryptFile(filePath);
        MemoryStream bootStream = new MemoryStream();
        // DecryptFile returns its stream positioned after the last write, so it is rewound here so
        // that ZipFile.Read starts at the archive's beginning.
        decryptedStream.Seek(0, SeekOrigin.Begin);
        var zip = ZipFile.Read(decryptedStream);
        // Takes the first entry whose name ends in .boot. First throws InvalidOperationException
        // when there is none, and the catch below reports it.
        var boot = zip.Entries.First(x => x.FileName.EndsWith(".boot"));
        boot.ExtractWithPassword(bootStream, esWord);
        _bootFileReader.ParseSoftwareUpdateFile(bootStream, "");
      }
      catch (Exception e)
      {
        System.Windows.MessageBox.Show(e.Message);
        return;
      }
      AvailableFwVersionText = _bootFileReader.FirmwareBootFile.Version;
      AvailableFwInfoText = "Part: " + _bootFileReader.FirmwareBootFile.PartNumber + "\n" +
        "Date: " + _bootFileReader.FirmwareBootFile.FwFileInternalDate;
      AllowFirmwareUpdate = true;
      SelectedFirmwareFileReady = true;
      FirmwareStatusText = TextVM.FromTextKey(TextKey.OVERWRITE_CURRENT_FIRMWARE_QUESTION);
      // Only after a successful parse is the compatibility check against the connected device
      // queued through ViewModelBase.BeginInvoke.
      ViewModelBase.BeginInvoke(() => CheckFirmwareCompatibility());
    }

    #region Decryption Code
    /// <summary>
    /// Expects the file to start with a 32-byte salt followed by AES ciphertext in CBC mode with
    /// PKCS7 padding. The salt and a fixed passphrase go through PBKDF2 (Rfc2898DeriveBytes) with
    /// 50000 iterations to derive the key and IV, and the whole plaintext is buffered in memory.
    /// </summary>
    private MemoryStream DecryptFile(string inputFile)
    {
      byte[] key = Encoding.UTF8.GetBytes("<FIRMWARE_DECRYPTION_KEY>");
      byte[] salt = new byte[32];

      FileStream fsInput = new FileStream(inputFile, FileMode.Open);
      // This read advances the file position to byte 32, so the CryptoStream below decrypts from
      // just after the salt.
      fsInput.Read(salt, 0, salt.Length);

      System.Security.Cryptography.RijndaelManaged RMCrypto = new System.Security.Cryptography.RijndaelManaged();
      RMCrypto.KeySize = 256;
      RMCrypto.BlockSize = 128;

      Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(key, salt, 50000);

      // KeySize / 8 gives 32 bytes for the key and BlockSize / 8 gives 16 for the IV. Successive
      // GetBytes calls continue the same derived stream, so the IV is bytes 32 to 47 of it.
      RMCrypto.Key = pdb.GetBytes(RMCrypto.KeySize / 8);
      RMCrypto.IV = pdb.GetBytes(RMCrypto.BlockSize / 8);
      RMCrypto.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
      RMCrypto.Mode = System.Security.Cryptography.CipherMode.CBC;

      CryptoStream cs = new CryptoStream(fsInput, RMCrypto.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Read);

      // Plaintext is copied in 1 MiB (1,048,576-byte) chunks until Read returns 0.
      byte[] fsDecrypted = new byte[1024 * 1024];
      int data;
      MemoryStream fsOutput = new MemoryStream();

      try
      {
        while ((data = cs.Read(fsDecrypted, 0, fsDecrypted.Length)) > 0)
        {
          fsOutput.Write(fsDecrypted, 0, data);
        }
      }
      catch (System.Security.Cryptography.CryptographicException exCryptographicException)
      {
        Console.WriteLine("CryptographicException error: " + exCryptographicException.Message);
      }
      catch (System.Exception ex)
      {
        Console.WriteLine("Error: " + ex.Message);
      }

      // The input file is closed in finally whether or not closing the CryptoStream throws.
      try
      {
        cs.Close();
      }
      catch (System.Exception ex)
      {
        Console.WriteLine("Error by closing CryptoStream: " + ex.Message);
      }
      finally
      {
        fsInput.Close();
      }

      return fsOutput;
    }
    #endregion

    /// <summary>
    /// Supplies the password used to extract the .boot entry from the decrypted zip.
    /// </summary>
    string GetEsWord()
    {
      return "<FIRMWARE_ARCHIVE_PASSWORD>";
    }
    #endregion

    #region InstallFirmwareCommand
    private StandardCommand _installFirmwareCommand;
    public StandardCommand InstallFirmwareCommand
    {
      get
      {
        // Installing goes through the password prompt first; InstallFirmware runs only from the
        // prompt's callback.
        return _installFirmwareCommand ?? (_installFirmwareCommand = new StandardCommand(OnGetUserAuthenticationBeforeFirmwareUpdate));
      }
    }

    /// <summary>
    /// Validates the parsed boot file against the connected device on a worker thread, with
    /// progress routed to Progress_ProgressChanged only while validation runs. On success nothing
    /// further happens and the dialog stays ready to install. A not-compatible result disables
    /// installing and shows a message. Any other failure disconnects, closes this dialog, returns
    /// to the controller list and shows the communication failure.
    /// </summary>
    public async void CheckFirmwareCompatibility()
    {
      Progress<ProgressReportArg> progress = new Progress<ProgressReportArg>();
      progress.ProgressChanged += Progress_ProgressChanged;
      // RootVM is read once here, and the worker lambda and the later callbacks use this same
      // instance.
      RootVM root = RootVM;
      ServiceResult<FirmwareUpdateCompatibilityService> result = await Task.Run(() => root.DeviceVM.Device.ValidateDeviceFirmwareCompatibility(_bootFileReader.FirmwareBootFile, progress));
      progress.ProgressChanged -= Progress_ProgressChanged;
      if (!result.Success)
      {
        if (result.FailureCode == ResultCode.FIRMWARE_UPDATE_NOT_COMPATIBLE)
        {
          SetSelectedFirmwareNotCompatible();
          string message = new KeyTextVM(TextKey.SELECT_FIRMWARE_NOT_COMPATIBLE).Translate(RootVM.CurrentLanguage);
          string title = new KeyTextVM(TextKey.Firmware_Update_Error).Translate(RootVM.CurrentLanguage);
          System.Windows.MessageBox.Show(message, title , MessageBoxButton.OK);
        }
        else
        {
          root.DisconnectCurrentEthernetConnection();
          ViewModelBase.BeginInvoke( () =>
          {
            Close();
            root.DisconnectCurrentEthernetConnection();
            root. InvokeAvailableControllersView();
            DialogBase dlg = new CommFailureVM(result);
            base.ShowDialog(dlg);
          });
        }
      }
    }

    void SetSelectedFirmwareNotCompatible()
    {
      AllowFirmwareUpdate = false;
      FirmwareStatusText = TextVM.FromTextKey(TextKey.Firmware_update_not_compatible);
    }

    /// <summary>
    /// The callback ignores the entered password and auth data; the password sent to the device is
    /// read from the device inside InstallFirmware.
    /// </summary>
    public void OnGetUserAuthenticationBeforeFirmwareUpdate()
    {
      XS26Device d = RootVM.DeviceVM.Device;
      Action<string, AuthData> action = (enteredPassword, lData) =>
      {
        InstallFirmware();
      };
      UserPasswordVM.PromptForNetworkPassword(PasswordDemandType.DEMAND_USER1, action, d, MessengerInstance);
    }

    /// <summary>
    /// Reads the device's configuration state and stored passwords before starting the update. If
    /// either read fails, a CommFailureVM is shown and nothing is sent. UpdateDeviceFirmware
    /// returns a CommProgress, and its Completed event decides how the dialogs and connection end
    /// up.
    /// </summary>
    public async void InstallFirmware()
    {
      RootVM root = RootVM;
      root.DeviceVM.Device.ReadSystemStatus();
      ServiceResult<ReadConfigCRCService> crcRsult = root.DeviceVM.Device.ReadConfigInfo();
      if (!crcRsult.Success)
      {
        CommFailureVM crcDlg = new CommFailureVM(crcRsult);
        MessengerInstance.Send<ShowDialogMessage>(new ShowDialogMessage(crcDlg));
        return;
      }
      // Remembered so that the success banner uses the Firmware_Update_Confirm text instead of
      // Firmware_Update_Restart_System.
      bool unconfirmedDetected = false;
      if (!crcRsult.ReturnValue.Confirmed)
      {
        unconfirmedDetected = true;
        string defensiveQuestion = new KeyTextVM(TextKey.UPDATING_FIRMWARE_WITH_UNCONFIRMED_CONFIG_MSG).Translate(RootVM.CurrentLanguage);
        string caption = new KeyTextVM(TextKey.UNCONFIRMED_CONFIG_DEFENSIVE_QUESTION).Translate(RootVM.CurrentLanguage);
        // Answering No returns before any password is read or the update starts.
        DialogResult result = System.Windows.Forms.MessageBox.Show(defensiveQuestion, caption, System.Windows.Forms.MessageBoxButtons.YesNo);
        if( result == System.Windows.Forms.DialogResult.No )
        {
          // Don't do firmware update
          return;
        }
      }

      string password = null;
      ServiceResult<ReadPasswordSettingsService> result2 = this.RootVM.DeviceVM.Device.PasswordsRead();
      if (!result2.Success)
      {
        CommFailureVM dlg = new CommFailureVM(result2);
        MessengerInstance.Send<ShowDialogMessage>(new ShowDialogMessage(dlg));
        return;
      }
      // The device's stored User1 password is what UpdateDeviceFirmware receives.
      password = result2.ReturnValue.User1.Password.Value;

      Progress<ProgressReportArg> progress = new Progress<ProgressReportArg>();
      // Subscribed before the update starts and removed at the top of the Completed handler,
      // whichever way the update ends.
      progress.ProgressChanged += Progress_ProgressChanged;
      IsFirmwareUpdateInProgress = true;
      CommProgress<object> commProgress = root.DeviceVM.Device.UpdateDeviceFirmware(_bootFileReader.FirmwareBootFile, progress, password);
      CommProgressVM progressDialogInt = new CommProgressVM(commProgress, false);
      progressDialogInt.HeaderText = TextVM.FromTextKey(TextKey.FIRMWARE_DOWNLOAD_HEADER);
      ShowDialog(progressDialogInt);
      // Made non-null here because every branch of the Completed handler calls
      // progressDlg.Close().
      if (progressDlg == null)
        progressDlg = new GeneralProgressDialogVM();
      commProgress.Completed += (s, e) =>
      {
        progress.ProgressChanged -= Progress_ProgressChanged;
        // A firmware-update timeout closes both progress dialogs and clears the in-progress state.
        // It leaves this dialog open and does not disconnect or restart the device.
        if(e.CompletionInfo.ServiceType == ServiceType.FIRMWARE_UPDATE &&
          e.CompletionInfo.CompletionType == ServiceCompletionType.TIMEOUT)
        {
          // Still disconnected 
          // Close old dialogs.
          progressDlg.Close();
          progressDialogInt.Close();
          _progressDlgShowing = false;
          IsFirmwareUpdateInProgress = false;
          return;
        }
        
        // The banner text depends on unconfirmedDetected. After it, the device is restarted with
        // SDM_RESTART and this dialog closes. The queued action then disconnects, returns to the
        // controller list and shows the matching-configuration advisory.
        if (e.Success)
        {
          IsFirmwareUpdateInProgress = false;
          progressDlg.Close();
          progressDialogInt.Close();
          _progressDlgShowing = false;
          string header = new KeyTextVM(TextKey.Firmware_Update_Error).Translate(RootVM.CurrentLanguage);
          string body = new KeyTextVM(TextKey.Firmware_Update_Alert).Translate(RootVM.CurrentLanguage);
          if (!unconfirmedDetected)
          {
            string msg1 = new KeyTextVM(TextKey.Firmware_Update_Restart_System).Translate(RootVM.CurrentLanguage);
            this.RootVM.DialogProvider.BannerMessageBoxShow(msg1, header, body);
          }
          else
          {
            string msg = new KeyTextVM(TextKey.Firmware_Update_Confirm).Translate(RootVM.CurrentLanguage);
            this.RootVM.DialogProvider.BannerMessageBoxShow(msg, header, body);
          }
          _deviceManager.Device.ResetSystem(MicrosResetType.SDM_RESTART);
          Close();
          ViewModelBase.BeginInvoke(() =>
          {
            root.DisconnectCurrentEthernetConnection();
            root.InvokeAvailableControllersView();
            AlertVM alert = new AlertVM(new FormatTextVM(new KeyTextVM(TextKey.MATCHING_CONFIG_FIRMWARE_ADVISORY)));
            alert.HeaderText = new KeyTextVM(TextKey.FIRMWARE_DOWNLOAD_COMPLETE);
            ShowDialog(alert);
          });
        }
        else
        {
          // Closes both progress dialogs and this one, then disconnects, returns to the controller
          // list and shows a CommFailureVM built from the completion event.
          progressDlg.Close();
          progressDialogInt.Close();
          _progressDlgShowing = false;
          Close();
          ViewModelBase.BeginInvoke(() =>
          {
            root.DisconnectCurrentEthernetConnection();
            root.InvokeAvailableControllersView();
            DialogBase dlg = new CommFailureVM( e);
            base.ShowDialog(dlg);
          });
        }
      };
    }
    #endregion

    #region OkCommand
    private StandardCommand _okCommand;
    public StandardCommand OkCommand
    {
      get
      {
        if (_okCommand == null)
        {
          _okCommand = new StandardCommand(Close);
          _okCommand.Label = TextVM.FromTextKey(TextKey.EXIT);
        }
        return _okCommand;
      }
    }

    /// <summary>
    /// Cancelling or closing the window does the same as the Exit button, which calls Close.
    /// </summary>
    public override System.Windows.Input.ICommand CancelCloseCommand
    {
      get
      {
        return OkCommand;
      }
    }
    #endregion

    #endregion
  }
}
