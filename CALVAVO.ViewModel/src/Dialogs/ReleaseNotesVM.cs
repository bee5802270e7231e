/*
 * Shows release notes loaded from a text resource embedded in the assembly that defines this
 * class's runtime type. The text is read again from the resource each time the property is
 * accessed.
 */
using GalaSoft.MvvmLight;
using CALVAVO.Common;
using CALVAVO.Language;
using CALVAVO.ViewModel.Command;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace CALVAVO.ViewModel.Dialogs
{
    public class ReleaseNotesVM : DialogBase
    {
        public string ReleaseNotesText
        {
            get
            {
                // The match is a case-insensitive substring test and the first name found wins;
                // with no match the property returns null.
                string releaseNotesResource = GetType().Assembly.GetManifestResourceNames().FirstOrDefault(s => s.ToLower().Contains("releasenotes.txt"));
                if (releaseNotesResource != null)
                {
                    using (Stream response = GetType().Assembly.GetManifestResourceStream(releaseNotesResource))
                    using (var sr = new StreamReader(response))
                    {
                        return sr.ReadToEnd();
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Each access creates a new command instance.
        /// </summary>
        public override ICommand CancelCloseCommand => new StandardCommand(() => { this.Close(); });
    }
}
