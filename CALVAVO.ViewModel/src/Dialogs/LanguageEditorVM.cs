/*
 * Editor for one language's translations. It builds one row for each TextKey value and filters the
 * rows by four criteria. Every criteria setter enqueues onto a DelayedEventQueue made with a 500
 * ms delay. The queue's DeQueued handler recomputes FilteredRows through ViewModelBase.Invoke.
 * Save persists the language's overrides and refreshes the root language. Export writes the merged
 * override and compiled texts to an XML file chosen by the user.
 */
using System;
using System.Windows;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using CALVAVO.Language;
using System.Xml;
using CALVAVO.ViewModel.Command;
using CALVAVO.Common;
using CALVAVO.Common.Collections;
using CALVAVO.Common.WeakEvents;
using System.Collections;

namespace CALVAVO.ViewModel.Dialogs
{
    public class LanguageEditorVM : ViewModelBase
    {
        private readonly RootVM _root;
        private readonly ReadOnlyLockedCollection<LanguageEditorRowVM> _rows;
        private IEnumerable<LanguageEditorRowVM> _filteredRows;

        private readonly DelayedEventQueue _filterChangedQueue;
        private readonly CultureInfo _currentLanguage;
        private bool _searchEnglishChanged;

        private string _searchCriteriaTranslation = "";
        private string _searchCriteriaTextKey = "";
        private string _searchCriteriaEnglish = "";

        public LanguageEditorVM(RootVM root, CultureInfo language)
        {
            _root = root;
            _currentLanguage = language;

            _rows = new ReadOnlyLockedCollection<LanguageEditorRowVM>(
                Enum.GetValues(typeof(TextKey))
                .OfType<TextKey>().Select(tk => new LanguageEditorRowVM(this, tk, _currentLanguage)));

            // DeQueued is wired to ReapplyFilter, so each queued criteria change ends in a
            // refilter after the queue's delay.
            _filterChangedQueue = new DelayedEventQueue("", TimeSpan.FromMilliseconds(500));
            _filterChangedQueue.DeQueued += ReapplyFilter;

            // apply initial criteria
            ReapplyFilter(this, EventArgs.Empty);
        }

        /// <summary>
        /// Every non-blank criterion must match as a case-insensitive substring, and all must match
        /// together. For example, "ok" matches the key Ok. Blank or whitespace-only criteria are
        /// ignored. A non-blank criterion is matched untrimmed, so leading spaces must appear in
        /// the text.
        /// </summary>
        private bool RowFilter(LanguageEditorRowVM r)
        {
            if (SearchCriteriaTextKey.Trim().Length > 0)
            {
                if (!r.TextKey.ToString().ToLowerInvariant().Contains(this.SearchCriteriaTextKey.ToLowerInvariant()))
                {
                    return false;
                }
            }
            
            if (SearchCriteriaEnglish.Trim().Length > 0)
            {
                if (!r.OriginalEnglish.ToString().ToLowerInvariant().Contains(this.SearchCriteriaEnglish.ToLowerInvariant()))
                {
                    return false;
                }
            }

            if (SearchCriteriaTranslation.Trim().Length > 0)
            {
                if (!r.Translation.ToString().ToLowerInvariant().Contains(this.SearchCriteriaTranslation.ToLowerInvariant()))
                {
                    return false;
                }
            }

            // When set, keeps only rows whose recorded English hash differs from the current
            // English hash.
            if (this.SearchEnglishChanged) {
                if (r.TranslationEnHash == r.EnglishHash) 
                {
                    return false;
                }
            }
            return true;
        }
        
        void ReapplyFilter(object sender, EventArgs e)
        {
            ViewModelBase.Invoke(() =>
            {
                // The Where query is deferred, so rows and criteria are read each time the view
                // enumerates FilteredRows, not at this moment.
                _filteredRows = _rows.Where(r => this.RowFilter(r));
                RaisePropertyChanged(() => FilteredRows);
            });
        }

        public string SearchCriteriaTranslation
        {
            get => _searchCriteriaTranslation;
            set
            {
                if (Set(() => SearchCriteriaTranslation, ref _searchCriteriaTranslation, value))
                {
                    CriteriaChanged();
                }
            }
        }

        public string SearchCriteriaTextKey
        {
            get => _searchCriteriaTextKey;
            set
            {
                if (Set(() => SearchCriteriaTextKey, ref _searchCriteriaTextKey, value))
                {
                    CriteriaChanged();
                }
            }
        }

        public bool SearchEnglishChanged
        {
            get => _searchEnglishChanged;
            set
            {
                if (Set(() => SearchEnglishChanged, ref _searchEnglishChanged, value))
                {
                    CriteriaChanged();
                }
            }
        }

        public string SearchCriteriaEnglish
        {
            get => _searchCriteriaEnglish;
            set
            {
                if (Set(() => SearchCriteriaEnglish, ref _searchCriteriaEnglish, value))
                {
                    CriteriaChanged();
                }
            }
        }
        
        private void CriteriaChanged()
        {                        
            // Sender and arguments are null because ReapplyFilter uses neither.
            _filterChangedQueue.Enqueue(null, null);
        }

        public CultureInfo CurrentLanguage
        {
            get { return _currentLanguage; }
        }

        public IEnumerable<LanguageEditorRowVM> FilteredRows => _filteredRows;

        public IEnumerable<LanguageEditorRowVM> Rows => _rows;

        /// <summary>
        /// A new command is built each time this property is read.
        /// </summary>
        public StandardCommand CancelCommand => new StandardCommand(OnClose);
        public void OnClose()
        {
            // Closes every application window whose DataContext is this editor.
            foreach (var w in Application.Current.Windows)
            {
                if(((Window)w).DataContext == this)
                {
                    ((Window)w).Close();
                }
            }
        }

        public StandardCommand SaveCommand => new StandardCommand(() => {
            var translation = Translations.Current[CurrentLanguage];            
            translation.OverridesPersistToFile();
            // Assigning English first and then the edited language makes the root's language
            // actually change. It is not just set to the value it already holds.
            _root.CurrentLanguage = new CultureInfo("en");
            _root.CurrentLanguage = CurrentLanguage;
        });

        public StandardCommand ExportCommand => new StandardCommand(OnExport);
        private void OnExport()
        {
            // The suggested file name comes from the language tag, for example "de-DE.xml".
            // Nothing is written if no file is returned.
            var file = this.RootVM.DialogProvider.GetSaveFile(null, _currentLanguage.IetfLanguageTag + ".xml", "XML Files (*.xml)|*.xml");
            if(file == null)
            {
                return;
            }

            var translation = Translations.Current[CurrentLanguage];            
            var englishTranslation = Translations.Current.English;

            var confirmedValues = new Dictionary<TextKey, TranslantionItem>();
            //Add the over riden items first since newer items are preferred. (A key might be in the over ride and the compiled dictionary.)
            foreach (var item in translation.OverriddenValues()) 
            {
                // Each entry also stores the hash of the English text at export time.
                confirmedValues.Add(item.Key, new TranslantionItem(item.Key, item.Value.Text, englishTranslation[item.Key].Text.GetHashCode()));
            }
            //Add the compiled items.
            foreach (var item in translation.CompiledValues()) 
            {
                if(!confirmedValues.ContainsKey(item.Key))
                {
                    confirmedValues.Add(item.Key, new TranslantionItem(item.Key, item.Value.Text, englishTranslation[item.Key].Text.GetHashCode()));
                }
                
            }

            var doc = Translation.CreateXmlDictionary(confirmedValues);

            // Puts elements on separate lines with no indentation. Newlines inside text are left
            // unchanged.
            var settings = new XmlWriterSettings
            {
                Indent = true,
                IndentChars = "",
                NewLineHandling = NewLineHandling.None
            };

            var writer = XmlWriter.Create(file.FullName, settings);
            doc.Save(writer);
            // Closing the writer flushes the document to the file.
            writer.Close();            
        }

    }

}
