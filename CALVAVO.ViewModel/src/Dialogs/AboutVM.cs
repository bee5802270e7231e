/*
 * Supplies the About dialog with the entry assembly's version and description, read once in the
 * constructor. The OK command closes the dialog and also serves as the cancel command.
 * ShowOnStartup reads and writes the settings provider directly, so a toggle takes effect at once,
 * not when OK is pressed.
 */
using System;
using System.ComponentModel;

namespace CALVAVO.ViewModel.Dialogs
{
    public class AboutVM : DialogBase
    {
        private readonly ISettingsProvider _settingsProvider;
        private Command.StandardCommand _okCommand;

        public AboutVM(ISettingsProvider settingsProvider)
        {
            _settingsProvider = settingsProvider;

            // The null-conditional stops the whole chain, so Version is null when there is no
            // entry assembly.
            this.Version = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version.ToString();
            var devInfoAtts = System.Reflection.Assembly.GetEntryAssembly()?.GetCustomAttributes(typeof(System.Reflection.AssemblyDescriptionAttribute), false) as System.Reflection.AssemblyDescriptionAttribute[];
            // The description attribute supplies the release label; an entry assembly without that
            // attribute leaves the array empty and the label null.
            ReleaseLabel = devInfoAtts is not null && devInfoAtts.Length > 0 ? devInfoAtts[0].Description.ToString() : null;
        }

        public string Version { get; private set; }
		public string ReleaseLabel { get; private set; }

        /// <summary>
        /// Created on first read and cached, so every binding shares one command instance.
        /// </summary>
        public Command.StandardCommand OkCommand => _okCommand ?? 
            (_okCommand = new Command.StandardCommand(Close) { Label = Text.TextVM.FromTextKey(Language.TextKey.Ok) });

        public override System.Windows.Input.ICommand CancelCloseCommand => OkCommand;

        public bool ShowOnStartup {
            get => _settingsProvider.ShowAboutOnStartup;
            set => _settingsProvider.ShowAboutOnStartup = value;
        }

    }
}
