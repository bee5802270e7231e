/*
 * View model for a start-up selection window. It offers two product series categories, a series
 * flag, a network mode flag and, when asked, the saved language tag. With need set to true, it
 * reads a settings dictionary from an XML file in the user's application data folder. A missing or
 * unreadable file leaves the defaults in place, and the language stays "en" unless the settings
 * hold a "Language" entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.Xml.Serialization;

namespace CALVAVO.ViewModel
{
    /// <summary>
    /// A selectable entry shown by its name.
    /// </summary>
    public class Category
    {
        public string Name { get; set; }
    }

    public class SelectionWindowViewModel : ViewModelBase
    {
        private SerializableDictionary2<string, string> _settings;
        private bool _networkMode = false;
        private string _LanguageTag = "en";
        private bool isCalvavo = true; //defualt is CALVAVO/SC26

        /// <summary>
        /// With need false, no file is read, _settings stays null and LanguageTag stays "en".
        /// </summary>
        public SelectionWindowViewModel(bool need = false)
        {
            this.InitializeCategories();
            if (need)
            {
                FileInfo settingsFile = new FileInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BSCXSettings.xml"));

                try
                {
                    if (settingsFile.Exists)
                    {
                        XmlSerializer xmlSerializer = new XmlSerializer(typeof(SerializableDictionary2<string, string>));
                        using ( FileStream stream = settingsFile.OpenRead() )
                        {
                            this._settings = (SerializableDictionary2<string, string>)xmlSerializer.Deserialize(stream);
                        }
                    }
                }
                catch (Exception)
                {
                    // We will ignore settings if they cannot be read.
                }

                // A missing file or a failed read leaves _settings null, so an empty dictionary is
                // put in its place before the lookup below.
                if (this._settings == null)
                {
                    this._settings = new SerializableDictionary2<string, string>();
                }

                if (this._settings.ContainsKey("Language"))
                {
                    this._LanguageTag = this._settings["Language"];
                }
            }
        }

        public List<Category> Categories { get; set; }

        /// <summary>
        /// Each call replaces the list, and the series order is fixed, with the CALVAVO/SC26 entry
        /// first.
        /// </summary>
        public void InitializeCategories()
        {
            Categories = new List<Category>();
            Categories.Add(new Category { Name = "CALVAVO/SC26 Series" } );
            Categories.Add(new Category { Name = "SC10 Series" } );
        }

        /// <summary>
        /// A plain setter: it raises no property-change notification, unlike the Set-based
        /// properties elsewhere.
        /// </summary>
        public bool IsCalvavo
        {
            get
            {
                return this.isCalvavo;
            }
            set
            {
                this.isCalvavo = value;
            }
        }

        public string LanguageTag
        {
            get
            {
                return this._LanguageTag;
            }
        }

        public bool NetworkMode
        {
            get
            {
                return this._networkMode;
            }
            set
            {
                this._networkMode = value;
            }
        }

    }
}
