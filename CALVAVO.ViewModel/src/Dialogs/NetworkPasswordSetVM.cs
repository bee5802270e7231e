/*
 * Collects one user's new network password. ValidatePassword checks a candidate against the flex
 * block's duplicate check and the strength rules, and keeps it as UserPassword only when it
 * passes. OK shows a message unless the stored password is nonblank and PasswordConfirmed is set;
 * otherwise it raises "Password" and closes. The listener then reads UserPassword and UserNumber.
 */
using System;
using System.Windows.Forms;
using System.Windows.Input;
using CALVAVO.Device;
using CALVAVO.Language;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs
{
  public class NetworkPasswordSetVM : DialogBase
  {
    private FlexBlock1 _flexBlock1;
    private string _UserPassword;
    /// <summary>
    /// A public field with no change notification; ResetStates sets it to false.
    /// </summary>
    public bool PasswordConfirmed;
    private bool _ShowPasswordFault;
    private InputPasswordFaultCode _passwordState;
    private StandardCommand _cancelCommand;
    private StandardCommand<object> _okCommand;

    /// <summary>
    /// Clears only the confirmation flag; the last validated password stays in _UserPassword.
    /// </summary>
    public void ResetStates()
    {
      this.PasswordConfirmed = false;
    }

    public string UserPassword
    {
      get
      {
        return this._UserPassword;
      }
    }

    public int UserNumber
    {
      set
      {
        this.Set(() => this.UserNumber, ref this._UserNumber, value);
      }
      get
      {
        return this._UserNumber;
      }
    }

    public bool ShowPasswordFault
    {
      get
      {
        return this._ShowPasswordFault;
      }
      set
      {
        this.Set(() => this.ShowPasswordFault, ref this._ShowPasswordFault, value);
      }
    }

    /// <summary>
    /// The default of 1 is replaced by the constructor's userNum.
    /// </summary>
    private int _UserNumber = 1;

    public NetworkPasswordSetVM(int userNum, FlexBlock1 fblk1)
    {
      this.UserNumber = userNum;
      this._flexBlock1 = fblk1;
    }

    public InputPasswordFaultCode PasswordState
    {
      get
      {
        return this._passwordState;
      }
      set
      {
        this.Set(() => this.PasswordState, ref this._passwordState, value);
      }
    }

    /// <summary>
    /// Checks run in order, and only the first failure is returned. The duplicate check comes
    /// before the empty check. Every failure clears the stored password, so OK cannot accept an
    /// old value.
    /// </summary>
    public InputPasswordFaultCode ValidatePassword(string password)
    {
      if (this._flexBlock1 == null)
        throw new Exception("FlexBlock = null, during password validation.");
      // A false result from CheckDuplicatePassword, given this user's number, means a duplicate.
      if (!this._flexBlock1.CheckDuplicatePassword(password, this._UserNumber))
      {
        this._UserPassword = "";
        return InputPasswordFaultCode.DuplicatedPasswordDetected;
      }
      if (password.Length == 0)
      {
        this._UserPassword = "";
        return InputPasswordFaultCode.Empty;
      }
      if (password.Length < 8)
      {
        this._UserPassword = "";
        return InputPasswordFaultCode.LengthTooShort;
      }
      // letterCaseCount counts lowercase and uppercase ASCII separately, stopping at the first of
      // each, so 2 means both are present. Example: "Abcdefg1!" gives 2.
      int letterCaseCount = 0;
      // The ranges 97 to 122, 65 to 90 and 48 to 57 are ASCII 'a' to 'z', 'A' to 'Z' and '0' to
      // '9'; letters outside ASCII count for none of these checks.
      foreach (char ch in password)
      {
        if ((int) ch >= 97 && (int) ch <= 122)
        {
          ++letterCaseCount;
          break;
        }
      }
      foreach (char ch in password)
      {
        if ((int) ch >= 65 && (int) ch <= 90)
        {
          ++letterCaseCount;
          break;
        }
      }
      if (letterCaseCount != 2)
      {
        this._UserPassword = "";
        return InputPasswordFaultCode.MustHaveUpperAndLowerCase;
      }
      int digitCount = 0;
      foreach (char ch in password)
      {
        if ((int) ch >= 48 && (int) ch <= 57)
        {
          ++digitCount;
          break;
        }
      }
      if (digitCount == 0)
      {
        this._UserPassword = "";
        return InputPasswordFaultCode.MustHaveNumber;
      }
      // Only these listed ASCII symbols count as special. Example: "Abcdefg1" fails with
      // MustHaveSpecialChar, while "Abcdefg1!" passes; a space, apostrophe or parenthesis does not
      // count.
      char[] specialChars = new char[]{ '`', '~', '!', '@', '#', '$', '%', '^', '&', '*', '-', '+', '=', '"', ';', ':', '?', '[', ']', '{', '}', '|', '_', '/', '\\', ',', '.', '<', '>' };
      if (password.IndexOfAny(specialChars) == -1)
      {
        this._UserPassword = "";
        return InputPasswordFaultCode.MustHaveSpecialChar;
      }
      if (this._UserPassword != password)
        this._UserPassword = password;
      return InputPasswordFaultCode.Success;
    }

    public StandardCommand CancelCommand
    {
      get
      {
        if (this._cancelCommand == null)
          this._cancelCommand = new StandardCommand(new Action(this.Close));
        return this._cancelCommand;
      }
    }

    public override ICommand CancelCloseCommand
    {
      get
      {
        return this.CancelCommand;
      }
    }

    public StandardCommand<object> OKCommand
    {
      get
      {
        if (this._okCommand == null)
          this._okCommand = new StandardCommand<object>(new Action<object>(this.OnOK));
        return this._okCommand;
      }
    }

    public void OnOK(object parameter)
    {
      if (this._UserPassword == "")
      {
        MessageBox.Show(ViewModelBase.GetTranslatedString(TextKey.NewPasswordBlank, this.RootVM.CurrentLanguage));
      }
      else
      {
        if (!this.PasswordConfirmed)
        {
          MessageBox.Show(ViewModelBase.GetTranslatedString(TextKey.PasswordConfirm, this.RootVM.CurrentLanguage));
        }
        else
        {
          // The listener reads UserPassword and UserNumber when this notification is raised,
          // before the dialog closes.
          this.RaisePropertyChanged("Password");
          this.Close();
        }
      }
    }
  }
}
