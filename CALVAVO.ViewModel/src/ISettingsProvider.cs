/*
 * Declares application settings: recent files, last directory, language, startup and alert flags,
 * software update state and device feature flags, plus Persist to store them.
 */
using System.Collections.Generic;
using System.IO;

namespace CALVAVO.ViewModel
{
    /// <summary>
    /// Device types named in settings, including two controller models.
    /// </summary>
    public enum IsdTypeExtended
    {
        DOOR_SWITCH,
        E_STOP,
        CONNECTION_BOX,
        END_CAP,
        SC_10_CONTROLLER,
        XS_26_CONTROLLER
    }

    public interface ISettingsProvider
    {
        /// <summary>
        /// Takes a saved file for the recent-file list that RecentFiles returns.
        /// </summary>
        void RecordFile(FileInfo savedFile);
        IEnumerable<FileInfo> RecentFiles();

        DirectoryInfo LastDirectory { get; set; }

        string Language { get; set; }

        void Persist();
   
        bool ShowAboutOnStartup { get; set; }
        bool ShowResponseTimeDifferenceAlert { get; set; }
        bool EuroIcons { get; set; }
        string LastEthernetProtocol { get; set;}
        bool ShowSoftwareUpdateOnStartup { get; set; }
        bool ShowPreferenceOnStartup { get; set; }
        string LastSoftwareUpdateIndexViewed { get; set; }
        bool DisableSoftwareUpdateFeature { get; set; }
        bool HasDisplay { get; set; }
        bool HasEthernet { get; set; }
        bool IsExpandable { get; set; }
        bool HasIsd { get; set; }
        string Protocol { get; set;  }
        bool CveEnabled { get; set; }
        bool LveEnabled { get; set; }
    }
}
