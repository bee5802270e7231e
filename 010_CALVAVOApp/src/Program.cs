using System;
using System.Linq;
using System.Windows;
using CALVAVO.Common;
using CALVAVO.ViewModel;

namespace CALVAVO.App
{
	/// <summary>
	/// The program's start: creates the WPF application, the settings and dialog providers, the
	/// root view model with its default new project, and the main window that hosts it.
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
				int code = app.Run(window);
				settings.Persist();
				return code;
			}
		}
	}
}
