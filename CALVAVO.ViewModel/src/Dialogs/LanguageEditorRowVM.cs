/*
 * One row of the language editor, for one text key. It shows the original English text and the
 * blended text of the language chosen at construction. Edits are stored as overrides on that
 * language's translation. The two hash properties let the editor find rows whose translation was
 * made against a different English text.
 */
using System.Windows;
using System.Globalization;
using CALVAVO.Language;
using CALVAVO.ViewModel.Command;
using CALVAVO.Common;
using CALVAVO.Common.Collections;
using CALVAVO.Common.WeakEvents;

namespace CALVAVO.ViewModel.Dialogs
{
    public class LanguageEditorRowVM : ViewModelBase
    {
        private readonly LanguageEditorVM _editor;
        private readonly TextKey _textKey;
        private readonly Translation _translation;
        private CultureInfo _currentLanguage;

        public LanguageEditorRowVM(LanguageEditorVM editor, TextKey textKey, CultureInfo initialLanguage)
        {
            _editor = editor;
            _textKey = textKey;
            _currentLanguage = initialLanguage;
            // Looked up once, so the row stays bound to the initial language's translation.
            _translation = Translations.Current[_currentLanguage];
        }

        public CultureInfo CurrentLanguage
        {
            get { return _currentLanguage; }
        }

        public TextKey TextKey => _textKey;

        public string OriginalEnglish
        {
            get
            {
                Translation t = Translations.Current.English;
                return (string)t[_textKey, CALVAVO.Language.Translation.EntryType.Original];
            }
        }

        public string Translation
        {
            get
            {
                return (string)_translation[_textKey, CALVAVO.Language.Translation.EntryType.Blended];
            }
            set
            {
                // re-set the translation only if it's different than the
                // currently-translated text. 
                if (value != this.Translation)
                {
                    _translation.AddOverride(_textKey, value);
                    RaisePropertyChanged(() => Translation);
                }
            }
        }

        /// <summary>
        /// Hash of the English text as recorded with this translation entry.
        /// </summary>
        public int TranslationEnHash => _translation[_textKey].EnglishHash;

        /// <summary>
        /// Hash of the current English text. It differs from TranslationEnHash when the English
        /// changed after the translation was recorded.
        /// </summary>
        public int EnglishHash => Translations.Current.English[_textKey].Text.GetHashCode();
    }

}
