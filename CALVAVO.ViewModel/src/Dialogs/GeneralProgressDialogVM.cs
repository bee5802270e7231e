/*
 * Holds one progress text and percentage for a dialog that closes through its Exit command.
 * FirmwareUpdateVM creates it, pushes each report with SetProgress, can clear it with
 * ProgressReset and closes it when an update ends.
 */
#region Using directives

using GalaSoft.MvvmLight;
using System.Windows;
using System.Windows.Forms;

using CALVAVO.GaldeNo;
using CALVAVO.Language;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Communication;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.FirmwareDownload;
using CALVAVO.ViewModel.Text;

#endregion

namespace CALVAVO.ViewModel.Dialogs
{
  public class GeneralProgressDialogVM : DialogBase
  {
    private string _progressTextValue = "";

    private int _progressValue;
    public int ProgressValue
    {
      get { return _progressValue; }
      set { Set(() => ProgressValue, ref _progressValue, value); }
    }

    public string ProgressTextValue
    {
      get { return _progressTextValue; }
      set { Set(() => ProgressTextValue, ref _progressTextValue, value); }
    }

    #region Methods    
    public void ProgressReset()
    {
      ProgressTextValue = "";
      ProgressValue = 0;
    }

    /// <summary>
    /// Text and percent are set together, and the percent is stored as given, with no clamping to
    /// 0–100.
    /// </summary>
    public void SetProgress(string progressText, int percent)
    {
      ProgressTextValue = progressText;
      ProgressValue = percent;
    }
    #endregion

    #region Construction

    public GeneralProgressDialogVM()
    {
    }

    /// <summary>
    /// Cancelling or closing the window runs OkCommand, whose action is Close.
    /// </summary>
    public override System.Windows.Input.ICommand CancelCloseCommand
    {
      get
      {
        return OkCommand;
      }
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
    #endregion
  }
}
