/*
 * Asks the user whether to go on despite an incompatible configuration and records the answer in
 * Continue, which the caller can read once the dialog has closed. Continue starts false and only
 * ContinueCommand sets it true. CancelCommand, which is also the cancel-close command, sets it
 * false. InfoCommand opens the help topic on confirming a configuration without closing the
 * dialog.
 */
#region Using directives

using GalaSoft.MvvmLight;
using System.Windows.Forms;

using CALVAVO.GaldeNo;
using CALVAVO.Common;
using CALVAVO.Device;
using CALVAVO.Language;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Communication;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;
using System.Windows;

#endregion

namespace CALVAVO.ViewModel.Dialogs
{
  public class IncompatibleConfigVM : DialogBase
  {
    public bool Continue { get; private set; }

    #region Commands

    #region ContinueCommand
    private StandardCommand _continueCommand;
    public StandardCommand ContinueCommand
    {
      get
      {
        if (_continueCommand != null)
          return _continueCommand;
        else
          return new StandardCommand(() =>
          {
            // Continue is set before Close, so it already holds the answer by the time the dialog
            // is dismissed.
            Continue = true;
            Close();
          });
      }
    }
    #endregion

    #region CancelCommand
    private StandardCommand _cancelCommand;
    public StandardCommand CancelCommand
    {
      get
      {
        if (_cancelCommand != null)
          return _cancelCommand;
        else
          return new StandardCommand(() =>
          {
            Continue = false;
            Close();
          });
      }
    }
    #endregion

    #region CancelCloseCommand
    /// <summary>
    /// Closing the window counts as cancelling, so Continue ends up false.
    /// </summary>
    public override System.Windows.Input.ICommand CancelCloseCommand
    {
      get
      {
        return CancelCommand;
      }
    }
    #endregion

    #region InfoCommand
    private StandardCommand _infoCommand;
    public StandardCommand InfoCommand
    {
      get
      {
        if (_infoCommand != null)
          return _infoCommand;
        else
          return new StandardCommand(() =>
          {
            RootVM.ShowHelp(HelpTopic.CONFIRMING_A_CONFIGURATION);
          });
      }
    }
    #endregion
    #endregion
  }
}
