/*
 * Declares the dialogs the view model can ask for: picking files to save or open, save or cancel
 * questions, a banner message box, the language editor, and a generic question. File methods
 * return a FileInfo, and the generic question returns the chosen TextVM.
 */
using System.Collections.Generic;
using System.IO;
using CALVAVO.ViewModel.Dialogs;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel
{
    public interface IDialogProvider
    {
        FileInfo GetSaveFileConfirmed(DirectoryInfo directoryInfo, string fileName);
        FileInfo GetSaveFile(DirectoryInfo directoryInfo, string fileName, string filter);
        FileInfo GetOpenFile(DirectoryInfo directoryInfo);
        FileInfo GetOpenFile(DirectoryInfo directoryInfo, string filter);

        SaveCancelResult AskSaveDontCancel();
        SaveCancelResult AskSaveConfirmedConfiguration();
        SaveCancelResult AskCountChanged();
        SaveCancelResult AskChangeCveLve();
        ContinueFixCancelResult AskSecureNetworkPasswordWriteConfigAttempt();

        bool BannerMessageBoxShow(string mainText, string titleText, string buttonText);

        void ShowLanguageEditor(LanguageEditorVM editor);

        TextVM AskGenericQuestion(IEnumerable<TextVM> choices, TextVM questionText, TextVM header);
    }

    /// <summary>
    /// The three answers to a save question: save, do not save, or cancel the action.
    /// </summary>
    public enum SaveCancelResult
    {
        SAVE,
        DONTSAVE,
        CANCEL
    }
}
