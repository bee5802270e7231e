/*
 * Runs a seed-and-key unlock. The constructor reads the device serial number. SeedRequestCommand
 * turns that serial and the date from GetTimeFromInternet into a seed shown to the user. OkCommand
 * decodes the key the user types into KeyData. A key is accepted only if it parses, carries the
 * same serial and GetNumDays is not negative; then this dialog closes and a PasswordManagerVM
 * opens.
 */
#region Using directives

using GalaSoft.MvvmLight;
using System;

using CALVAVO.Language;
using CALVAVO.ViewModel.Communication;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Text;

#endregion

namespace CALVAVO.ViewModel.Dialogs
{
  public class PasswordRecoveryVM : DialogBase
  {
    /// <summary>
    /// Read from the device in the constructor; it stays 0 if that read fails.
    /// </summary>
    uint _serialNumber;
    bool _IsSeedRequested = false;
    public bool IsSeedRequested { get { return _IsSeedRequested; } set { Set(() => IsSeedRequested, ref _IsSeedRequested, value); } }

    string _seedData = "";
    public string SeedData { get { return _seedData; } set { Set(() => SeedData, ref _seedData, value); } }

    string _keyData = "";
    public string KeyData { get { return _keyData; } set { Set(() => KeyData, ref _keyData, value); } }


    #region OnSeedRequest
    private StandardCommand _seedRequestCommand;
    public StandardCommand SeedRequestCommand
    {
      get
      {
        return _seedRequestCommand ?? (_seedRequestCommand = new StandardCommand(OnSeedRequest));
      }
    }

    private void OnSeedRequest()
    {
      // Month, day and year come from GetTimeFromInternet, not the local clock, and are narrowed
      // to ushort. A four-digit year fits in the 0–65535 range.
      DateTime dateTime = LockRecoveryTool.TimeRetrievalSystem.GetTimeFromInternet();
      ushort mm = (ushort)dateTime.Month;
      ushort dd = (ushort)dateTime.Day;
      ushort yy = (ushort)dateTime.Year;

      string seedNumber = LockRecoveryTool.SecuritySeedKeySystem.GetSeed(_serialNumber, mm, dd, yy);
      
      SeedData = seedNumber;
      IsSeedRequested = true;
    }
    #endregion

    #region OnOk
    private StandardCommand _okCommand;
    public StandardCommand OkCommand
    {
      get
      {
        if (_okCommand == null)
        {
          _okCommand = new StandardCommand(OnApply);
          _okCommand.Label = TextVM.FromTextKey(TextKey.OK);
        }
        return _okCommand;
      }
    }

    /// <summary>
    /// Dismissing the window runs CancelCommand, which only closes.
    /// </summary>
    public override System.Windows.Input.ICommand CancelCloseCommand
    {
      get
      {
        return CancelCommand;
      }
    }
    #endregion

    #region OnCancel
    private StandardCommand _cancelCommand;
    public StandardCommand CancelCommand
    {
      get
      {
        if (_cancelCommand == null)
        {
          _cancelCommand = new StandardCommand(OnCancel);
          _cancelCommand.Label = new KeyTextVM(TextKey.CANCEL);
        }
        return _cancelCommand;
      }
    }

    /// <summary>
    /// Any exception while parsing or decoding the key is reported as Invalid_Key, the same as a
    /// null parse result. Only a matching serial with a non-negative day count sets unlockDevice.
    /// </summary>
    private void OnApply()
    {
      string keyString = KeyData;
      ushort mm = 0, dd = 0, yy = 0;
      uint serial = 0;
      DateTime dateTime = LockRecoveryTool.TimeRetrievalSystem.GetTimeFromInternet();
      ushort todayMM = (ushort)dateTime.Month;
      ushort todayDD = (ushort)dateTime.Day;
      ushort todayYY = (ushort)dateTime.Year;

      bool unlockDevice = false;
      try
      {
        byte[] key = LockRecoveryTool.SecuritySeedKeySystem.AsciiHexStringToByteArray(keyString);
        if (key != null)
        {
          // The decoded serial and date are written back through the ref arguments, which start at
          // 0.
          LockRecoveryTool.SecuritySeedKeySystem.GetDataFromEncryptedKey(ref serial, ref mm, ref dd, ref yy, ref key);
          int numDays = (int)LockRecoveryTool.SecuritySeedKeySystem.GetNumDays(mm, dd, yy, todayMM, todayDD, todayYY, 7);
          if (_serialNumber == serial)
          {
            // A negative day count is treated as an expired key; zero still unlocks.
            if (numDays >= 0)
            {
              unlockDevice = true;
            }
            else
            {
              System.Windows.MessageBox.Show(GetTranslatedString(TextKey.Key_Expired));
            }
          }
          else
          {
            System.Windows.MessageBox.Show(GetTranslatedString(TextKey.Key_Serial_Not_Match));
          }
        }
        else
        {
          System.Windows.MessageBox.Show(GetTranslatedString(TextKey.Invalid_Key));
        }
      }
      catch (Exception)
      {
        System.Windows.MessageBox.Show(GetTranslatedString(TextKey.Invalid_Key));
      }
      // This dialog closes before the password manager opens. UsbOnly is set only when a device is
      // present and does not report CveLveSupported.
      if (unlockDevice)
      {
        //Set Password to Unlock
        Close();

        XS26Device d = RootVM.DeviceVM.Device;
        PasswordManagerVM passwordManagerDlg = new PasswordManagerVM(d, null);
        if (d != null && !d.CveLveSupported)
        {
          passwordManagerDlg.UsbOnly = true;
        }
        ShowDialog(passwordManagerDlg);
      }
    }

    private void OnCancel()
    {
      Close();
    }
    #endregion

    #region OnHelp
    StandardCommand<object> _HelpCommand;
    public StandardCommand<object> HelpCommand
    {
      get { return _HelpCommand ?? (_HelpCommand = new StandardCommand<object>(OnHelp)); }
    }

    public void OnHelp(object parameter)
    {
      RootVM.ShowHelp(HelpTopic.RECOVER_THE_PIN_OR_PASSWORD);
    }

    #endregion

    #region Construction

    /// <summary>
    /// If the serial cannot be read, a warning is shown and Close is called from inside the
    /// constructor, which leaves _serialNumber at 0.
    /// </summary>
    public PasswordRecoveryVM()
    {
      Communication.ServiceResult<uint> result = RootVM.DeviceVM.Device.ReadSerialNumber();
      if (result.Success)
      {
        _serialNumber = result.ReturnValue;
      }
      else
      {
        string txt = GetTranslatedString(TextKey.SerialNumber_Description);
        string caption = GetTranslatedString(TextKey.Warning);
        System.Windows.MessageBox.Show(txt, caption);
        Close();
        return;
      }
    }
    #endregion
  }
}
