/*
 * Holds one product's entry from the software update XML: its ids, its list of updates and its
 * list of announcements. ReadXML fills these from a product element, delegating each update and
 * announcement element to its own ReadXML. LatestVersion looks up the update whose Index equals
 * LatestUpdateId. IsInstalledVersionLatest compares that version with an installed version string
 * by major and minor number only. ReadXML adds to the existing lists rather than replacing them,
 * so it is meant to be called once per instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace CALVAVO.ViewModel.SoftwareUpdate
{
    public class SoftwareProductInfo : ViewModelBase
    {
        #region Public Properties

        private List<UpdateInfo> _softwareUpdatesList = new List<UpdateInfo>();

        public List<UpdateInfo> SoftwareUpdatesList
        {
            get => _softwareUpdatesList;
            set
            {
                // Assigning a new list raises PropertyChanged. ReadXML adds to the backing lists
                // directly, so filling them raises no change notification.
                Set(() => SoftwareUpdatesList, ref _softwareUpdatesList, value);
            }
        }
        private List<AnnouncementInfo> _announcementList = new List<AnnouncementInfo>();

        public List<AnnouncementInfo> AnnouncementList
        {
            get => _announcementList;
            set
            {
                Set(() => AnnouncementList, ref _announcementList, value);
            }
        }
        public int ProductId { get; set; }
        public string TextId { get; set; }
        public int LatestUpdateId { get; set; }

        private UpdateInfo _latestUpdateInfo;
        public UpdateInfo LatestUpdateInfo
        {
            get => _latestUpdateInfo;
            set
            {
                Set(() => LatestUpdateInfo, ref _latestUpdateInfo, value);
            }
        }
        #endregion Public Properties

        #region Public Methods
        public void ReadXML(XElement productElement)
        {
            // The numericId, textId and latestUpdateId attributes must all be present; a missing
            // one returns null from Attribute and throws on .Value. The ids must parse as Int32.
            ProductId = System.Convert.ToInt32(productElement.Attribute(XName.Get("numericId")).Value);
            TextId = productElement.Attribute(XName.Get("textId")).Value;
            LatestUpdateId = System.Convert.ToInt32(productElement.Attribute(XName.Get("latestUpdateId")).Value);
            
            // Only direct child update elements are read, in document order.
            foreach (XElement updateElement in productElement.Elements(XName.Get("update")))
            {
                UpdateInfo updateInfo = new UpdateInfo();
                updateInfo.ReadXML(updateElement);
                _softwareUpdatesList.Add(updateInfo);
            }

            foreach (XElement annoucementElement in productElement.Elements("announcement"))
            {
                if (annoucementElement != null)
                {
                    AnnouncementInfo annoucementInfo = new AnnouncementInfo();
                    annoucementInfo.ReadXML(annoucementElement);
                   _announcementList.Add(annoucementInfo);
                }
            }
        }

        /// <summary>
        /// Returns the first update with that Index, or null when none matches.
        /// </summary>
        public UpdateInfo GetUpdateInfo(int index)
        {
            return _softwareUpdatesList.FirstOrDefault(u => u.Index == index);
        }

        public string LatestVersion
        {
            get
            {
                // As a side effect, the getter stores the found update in LatestUpdateInfo, which
                // raises PropertyChanged when it changes. An update whose Index equals
                // LatestUpdateId must exist, or reading Version throws.
                LatestUpdateInfo = GetUpdateInfo(LatestUpdateId);
                return LatestUpdateInfo.Version;
            }
        }

        /// <summary>
        /// The numbers are compared as integers, not as text. For example, latest "2.10" against
        /// installed "2.9" gives equal majors and 10 &gt; 9, so the result is false. Latest "2.1.5"
        /// against installed "2.1.3" gives true, because parts after the minor number are ignored.
        /// </summary>
        public bool IsInstalledVersionLatest(string installedVersion)
        {
            string latestVersion = LatestVersion;
            GetVersionsFromString(out int majorLatestVersion, out int minorLatestVersion, latestVersion);

            GetVersionsFromString(out int majorInstalledVersion, out int minorInstalledVersion, installedVersion);

            if (majorLatestVersion > majorInstalledVersion) return false; //Latest version is higher than installed

            if (majorLatestVersion == majorInstalledVersion && minorLatestVersion > minorInstalledVersion) return false; //Latest version is higher than installed

            return true; //Installed is same or higher
        }
        private void GetVersionsFromString(out int majorVersion, out int minorVersion, string version)
        {
            // The string needs at least two dot-separated parts, each parsing as Int32. "3" alone
            // throws on versionParts[1].
            string[] versionParts = version.Split('.');

            majorVersion = System.Convert.ToInt32(versionParts[0]);
            minorVersion = System.Convert.ToInt32(versionParts[1]);
        }
        #endregion Public Methods
    }

    public class UpdateInfo
    {
        public int Index { get; set; }
        public string Version { get; set; }
        public string Title { get; set; }
        public System.DateTime ReleaseDate { get; set; }
        public string Category { get; set; }
        public string DownloadURL { get; set; }
        public string ReleaseNotesURL { get; set; }
        public string Description { get; set; }
       
        /// <summary>
        /// Attribute names are matched case-sensitively, exactly as spelled in the switch. Unknown
        /// names are ignored, and empty values are skipped, leaving the property at its default.
        /// </summary>
        public void ReadXML(XElement updateElement)
        {
            foreach (XAttribute attribute in updateElement.Attributes())
            {
                string attributeValue = attribute.Value;
                if (!string.IsNullOrEmpty(attributeValue))
                {
                    switch (attribute.Name.LocalName)
                    {
                        case "index":
                            Index = System.Convert.ToInt32(attributeValue);
                            break;
                        case "title":
                            Title = attributeValue;
                            break;
                        case "category":
                            Category = attributeValue;
                            break;
                        case "version":
                            Version = attributeValue;
                            break;
                        case "releasedate":
                            // The date is parsed with the invariant culture, so the result does
                            // not depend on the machine's regional settings.
                            ReleaseDate = System.Convert.ToDateTime(attributeValue, System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "downloadURL":
                            DownloadURL = attributeValue;
                            break;
                        case "releaseNoteURL":
                            ReleaseNotesURL = attributeValue;
                            break;
                    }
                }
            }

            // A child element named exactly "Description" is required; without it Element returns
            // null and .Value throws.
            XElement descriptionElement = updateElement.Element("Description");
            Description = descriptionElement.Value;
        }
    }

    public class AnnouncementInfo
    {
        public int Index { get; set; }

        public string Description { get; set; }


        public void ReadXML(XElement annoucementElement)
        {
            // The index attribute is required and must parse as Int32. The description is the
            // element's whole text content, including the text of any nested elements.
            XAttribute indexAttribute = annoucementElement.Attribute(XName.Get("index"));
            Index = System.Convert.ToInt32(indexAttribute.Value);
            Description = annoucementElement.Value;
        }
    }
}
