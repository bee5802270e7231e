/*
 * Adapts a closed-loop output node for an edit-properties dialog, showing its name and AVM choices
 * in the current language. The stored marker "Not Used" is replaced by the translated not_used
 * text when read and turned back into "Not Used" when written. This way the node keeps the
 * untranslated marker while the view sees localized text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel;
using CALVAVO.Model.Property;
using CALVAVO.ViewModel.Text;
using CALVAVO.Language;
using CALVAVO.ViewModel;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    public class EditPropertyClosedLoopOutputNode : ViewModelBase, INotifyPropertyChanged
    {
        public CultureInfo CurrentCulture
        {
            get { return RootVM.CurrentLanguage; }
        }

        /// <summary>
        /// Only the exact, case-sensitive names "Down", "Up", "Low" and "High" map to key texts;
        /// any other name returns null, and a null name throws.
        /// </summary>
        private static TextVM GetTextVMForOutputNodeName(string name)
        {
            KeyTextVM text = null;

            if (name.Equals("Down"))
            {
                text = new KeyTextVM(TextKey.down);
            }
            else if (name.Equals("Up"))
            {
                text = new KeyTextVM(TextKey.up);
            }
            else if (name.Equals("Low"))
            {
                text = new KeyTextVM(TextKey.low);
            }
            else if (name.Equals("High"))
            {
                text = new KeyTextVM(TextKey.high);
            }

            return text;
        }

        public ClosedLoopOutputNode Node { get; set; }

        public TextVM OutputNodeName
        {
            // Builds a new TextVM on each read from the node's current name, so Node must be set
            // before binding.
            get { return GetTextVMForOutputNodeName(Node.OutputNodeName); }
        }

        public List<string> AVMList
        {
            // Returns a fresh list on every read and leaves the node's list unchanged; for example
            // ["A1", "Not Used"] becomes ["A1", translated not_used].
            get {
                var avmList = Node.AVMList;
                var loc = new List<string>();

                foreach (string avm in avmList)
                {
                    if(avm.Equals("Not Used"))
                    {
                        TranslantionItem translation = Translations.Current[CurrentCulture][TextKey.not_used];

                        loc.Add((string)translation);
                    }
                    else {
                        loc.Add(avm);
                    }
                }
                return loc;
            }
        }

        public string SelectedAVM
        {
            get {
                if (Node.SelectedAVM != null && Node.SelectedAVM.Equals("Not Used"))
                {
                    return (string)Translations.Current[CurrentCulture][TextKey.not_used];
                }

                return Node.SelectedAVM;
            }
            set {
                // Matches against the translation for the culture current at write time, so the
                // translated text maps back to the "Not Used" marker.
                if (value != null && value.Equals((string)Translations.Current[CurrentCulture][TextKey.not_used]))
                {
                    Node.SelectedAVM = "Not Used";
                }
                else
                {
                    Node.SelectedAVM = value;
                }
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            // Does nothing when no handler is attached.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

    }

}
