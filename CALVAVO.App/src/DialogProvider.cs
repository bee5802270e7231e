using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CALVAVO.Language;
using CALVAVO.ViewModel;
using CALVAVO.ViewModel.Dialogs;
using CALVAVO.ViewModel.Text;
using Microsoft.Win32;

namespace CALVAVO.App
{
	/// <summary>
	/// The file dialogs, message boxes and questions the view models ask for, shown with WPF.
	/// </summary>
	public class DialogProvider : IDialogProvider
	{
		/// <summary>
		/// Used whenever a caller passes no filter, so project files are offered first and every
		/// file type second.
		/// </summary>
		private const string ProjectFilter = "Project (*.xml)|*.xml|All files (*.*)|*.*";

		public Window Owner { get; set; }

		private static string Text(TextKey key)
		{
			return Translations.Current[Translations.GetCultureInfo()][key];
		}

		/// <summary>
		/// Passes no filter, so this shows the same project-file save dialog as GetSaveFile with a
		/// null filter.
		/// </summary>
		public FileInfo GetSaveFileConfirmed(DirectoryInfo directoryInfo, string fileName)
		{
			return GetSaveFile(directoryInfo, fileName, null);
		}

		public FileInfo GetSaveFile(DirectoryInfo directoryInfo, string fileName, string filter)
		{
			SaveFileDialog dialog = new SaveFileDialog { FileName = fileName, Filter = filter ?? ProjectFilter, InitialDirectory = directoryInfo?.FullName };
			// ShowDialog returns a nullable bool; both false (cancelled) and null give a null
			// result.
			return dialog.ShowDialog(Owner) == true ? new FileInfo(dialog.FileName) : null;
		}

		public FileInfo GetOpenFile(DirectoryInfo directoryInfo)
		{
			return GetOpenFile(directoryInfo, null);
		}

		public FileInfo GetOpenFile(DirectoryInfo directoryInfo, string filter)
		{
			OpenFileDialog dialog = new OpenFileDialog { Filter = filter ?? ProjectFilter, InitialDirectory = directoryInfo?.FullName };
			return dialog.ShowDialog(Owner) == true ? new FileInfo(dialog.FileName) : null;
		}

		private SaveCancelResult AskSave(TextKey question)
		{
			// Yes saves and No discards; Cancel, or closing the box, counts as CANCEL.
			switch (MessageBox.Show(Owner, Text(question), Text(TextKey.APPLICATION_NAME), MessageBoxButton.YesNoCancel, MessageBoxImage.Question))
			{
				case MessageBoxResult.Yes: return SaveCancelResult.SAVE;
				case MessageBoxResult.No: return SaveCancelResult.DONTSAVE;
				default: return SaveCancelResult.CANCEL;
			}
		}

		public SaveCancelResult AskSaveDontCancel()
		{
			return AskSave(TextKey.UNSAVED_DATA_REMINDER);
		}

		public SaveCancelResult AskSaveConfirmedConfiguration()
		{
			return AskSave(TextKey.ALERT_SAVE_CONFIRMED_CONFIG);
		}

		public SaveCancelResult AskCountChanged()
		{
			return AskSave(TextKey.COUNT_CHANGE_DETECTED);
		}

		public SaveCancelResult AskChangeCveLve()
		{
			return AskSave(TextKey.ALERT_CHANGE_CVELVE);
		}

		public ContinueFixCancelResult AskSecureNetworkPasswordWriteConfigAttempt()
		{
			// Yes continues and No goes back to fix the setting; Cancel, or closing the box,
			// counts as CANCEL.
			switch (MessageBox.Show(Owner, Text(TextKey.ALERT_SECURE_NETWORK_PASSWORD_WARNING), Text(TextKey.APPLICATION_NAME), MessageBoxButton.YesNoCancel, MessageBoxImage.Warning))
			{
				case MessageBoxResult.Yes: return ContinueFixCancelResult.CONTINUE;
				case MessageBoxResult.No: return ContinueFixCancelResult.FIX;
				default: return ContinueFixCancelResult.CANCEL;
			}
		}

		public bool BannerMessageBoxShow(string mainText, string titleText, string buttonText)
		{
			return MessageBox.Show(Owner, mainText, titleText, MessageBoxButton.OK) == MessageBoxResult.OK;
		}

		public void ShowLanguageEditor(LanguageEditorVM editor)
		{
			// Blocks until the editor window is closed.
			new Window { Owner = Owner, DataContext = editor, Content = editor, Title = Text(TextKey.APPLICATION_NAME) }.ShowDialog();
		}

		public TextVM AskGenericQuestion(IEnumerable<TextVM> choices, TextVM questionText, TextVM header)
		{
			var culture = Translations.GetCultureInfo();
			TextVM answer = null;
			// A null header or question leaves the title or the text empty.
			Window window = new Window { Owner = Owner, Title = header?.Translate(culture), SizeToContent = SizeToContent.WidthAndHeight };
			StackPanel panel = new StackPanel { Margin = new Thickness(12) };
			panel.Children.Add(new TextBlock { Text = questionText?.Translate(culture), Margin = new Thickness(0, 0, 0, 12) });
			// The choices are enumerated once. Each click handler captures its own choice, because
			// the foreach variable is new on every pass.
			foreach (TextVM choice in choices.ToList())
			{
				Button button = new Button { Content = choice.Translate(culture), Margin = new Thickness(0, 4, 0, 0) };
				button.Click += (s, e) => { answer = choice; window.Close(); };
				panel.Children.Add(button);
			}
			window.Content = panel;
			window.ShowDialog();
			// Null when the window is closed without clicking a choice.
			return answer;
		}
	}
}
