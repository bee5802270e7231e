using System;
using System.Linq;
using System.Windows;
using CALVAVO.Common;
using CALVAVO.Language;
using CALVAVO.ViewModel;
using CALVAVO.ViewModel.Dialogs;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.App
{
	/// <summary>
	/// The program's start: creates the WPF application, the settings and dialog providers, the
	/// root view model with its default new project, and the main window that hosts it; once the
	/// window is shown, the start-up dialogs. Unhandled exceptions go to the fatal error dialog.
	/// The switch /EnableTextEditing turns on the language editor for this run.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static int Main(string[] args)
		{
			SessionSettings.EnableTextEditing = args.Any(a => string.Equals(a, "/EnableTextEditing", StringComparison.OrdinalIgnoreCase));
			Application app = new Application { ShutdownMode = ShutdownMode.OnMainWindowClose };
			SettingsProvider settings = SettingsProvider.Load(SettingsProvider.DefaultFile);
			DialogProvider dialogs = new DialogProvider();
			using (RootVM root = new RootVM(settings, dialogs))
			{
				MainWindow window = new MainWindow(root);
				dialogs.Owner = window;
				// An exception no command caught is shown, and can be reported, as fatal.
				app.DispatcherUnhandledException += (s, e) =>
				{
					e.Handled = true;
					root.DialogStack.Add(new ExceptionDialogVM(e.Exception, new KeyTextVM(TextKey.EXCEPTION_FATAL_MESSAGE), true));
				};
				// The start-up dialogs the preferences ask for; the update check itself decides
				// whether its dialog shows (ShowSoftwareUpdateOnStartup, DisableSoftwareUpdateFeature).
				window.Loaded += (s, e) =>
				{
					if (settings.ShowPreferenceOnStartup)
						root.PreferenceCommand.Execute(null);
					if (settings.ShowAboutOnStartup)
						root.AboutCommand.Execute(null);
					root.CheckForSoftwareUpdates();
				};
				int code = app.Run(window);
				settings.Persist();
				return code;
			}
		}
	}
}
