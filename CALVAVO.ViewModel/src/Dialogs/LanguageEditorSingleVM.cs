/*
 * Edits the current language's override for a single text key. The dialog shows the English text
 * and the original translation, and starts with the existing override as the new text. On save it
 * stores the override, writes the overrides to file and re-applies the current language before
 * closing. Save is enabled only while the translation accepts the new text as an override.
 */
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Linq;
using System.Windows.Input;
using Messages = CALVAVO.ViewModel.Messages;
using System.Windows;
using CALVAVO.Language;
using CALVAVO.ViewModel.Command;
using static CALVAVO.Model.Services.BinaryProject;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs
{
    public class LanguageEditorSingleVM : DialogBase
    {
        private readonly TextKey _textKey;
        private readonly Translation _translation;

        public LanguageEditorSingleVM(TextKey textKey)
        {
            _textKey = textKey;
            _translation = Translations.Current[RootVM.CurrentLanguage];
            NewTranslation = (string)_translation[_textKey, Translation.EntryType.Overridden];
        }

        public string English
        {
            get
            {
                return (string)Translations.Current[new System.Globalization.CultureInfo("en")][_textKey];
            }
        }

        public string OriginalTranslation
        {
            get
            {
                return (string)_translation[_textKey, Translation.EntryType.Original];
            }
        }

        private string _newTranslation;

        public string NewTranslation
        {
            get { return _newTranslation; }
            set { Set(() => NewTranslation, ref _newTranslation, value); }
        }


        public StandardCommand SaveCommand
        {
            get
            {
                return new StandardCommand(() =>
                {
                    _translation.AddOverride(_textKey, NewTranslation);
                    _translation.OverridesPersistToFile();
                    var lang = RootVM.CurrentLanguage;
                    // Selecting another language and then the original one leaves the language
                    // unchanged but passes through a change, so whatever reacts to CurrentLanguage
                    // runs again with the saved override. First throws if Languages holds no entry
                    // with a different tag.
                    RootVM.CurrentLanguage = RootVM.Languages.First(l => l.IetfLanguageTag != lang.IetfLanguageTag);
                    RootVM.CurrentLanguage = lang;
                    
                    Close();
                }, CanSave);
            }
        }

        public bool CanSave()
        {
            return _translation.CanAddOverride(_textKey, NewTranslation);
        }

        public override ICommand CancelCloseCommand
        {
            get { return new StandardCommand(() => Close()); }
        }
    }
}
