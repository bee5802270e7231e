using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using CALVAVO.ViewModel;

namespace CALVAVO.App
{
	/// <summary>
	/// The user's preferences and recent files, kept in an XML file in the user's application-data
	/// folder; setters change the values in memory and Persist writes them.
	/// </summary>
	public class SettingsProvider : ISettingsProvider
	{
		/// <summary>
		/// Stored per user, under the roaming application-data folder.
		/// </summary>
		public static readonly string DefaultFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CALVAVO", "settings.xml");

		private const int RecentFileCount = 10;

		/// <summary>
		/// Not serialized. Load sets it to the path it read from, so Persist writes back to that
		/// same file.
		/// </summary>
		[XmlIgnore]
		public string File { get; private set; }

		public List<string> RecentFilePaths { get; set; } = new List<string>();

		public string LastDirectoryPath { get; set; }

		public static SettingsProvider Load(string file)
		{
			SettingsProvider settings = null;
			// A missing file, or one the serializer cannot read (InvalidOperationException), gives
			// the defaults below. Other I/O errors propagate.
			if (System.IO.File.Exists(file))
			{
				try
				{
					using (Stream s = System.IO.File.OpenRead(file))
					{
						settings = (SettingsProvider)new XmlSerializer(typeof(SettingsProvider)).Deserialize(s);
					}
				}
				catch (InvalidOperationException)
				{
				}
			}
			settings = settings ?? new SettingsProvider();
			settings.File = file;
			return settings;
		}

		public void RecordFile(FileInfo savedFile)
		{
			// Paths are compared case-insensitively, so a file is listed only once and moves to
			// the front. The list keeps at most RecentFileCount entries, newest first.
			RecentFilePaths.RemoveAll(p => string.Equals(p, savedFile.FullName, StringComparison.OrdinalIgnoreCase));
			RecentFilePaths.Insert(0, savedFile.FullName);
			RecentFilePaths = RecentFilePaths.Take(RecentFileCount).ToList();
			Persist();
		}

		public IEnumerable<FileInfo> RecentFiles()
		{
			// The files need not still exist.
			return RecentFilePaths.Select(p => new FileInfo(p)).ToList();
		}

		/// <summary>
		/// Serialized through LastDirectoryPath.
		/// </summary>
		[XmlIgnore]
		public DirectoryInfo LastDirectory
		{
			get { return LastDirectoryPath == null ? null : new DirectoryInfo(LastDirectoryPath); }
			set { LastDirectoryPath = value?.FullName; }
		}

		public void Persist()
		{
			// Creates the folder on first save and does nothing if it already exists. File.Create
			// then overwrites the whole file.
			Directory.CreateDirectory(Path.GetDirectoryName(File));
			using (Stream s = System.IO.File.Create(File))
			{
				new XmlSerializer(typeof(SettingsProvider)).Serialize(s, this);
			}
		}

		public string Language { get; set; }
		/// <summary>
		/// These defaults also hold for settings files written before a property existed, because
		/// the serializer constructs the object before it reads the XML.
		/// </summary>
		public bool ShowAboutOnStartup { get; set; } = true;
		public bool ShowResponseTimeDifferenceAlert { get; set; } = true;
		public bool EuroIcons { get; set; }
		public string LastEthernetProtocol { get; set; }
		public bool ShowSoftwareUpdateOnStartup { get; set; } = true;
		public bool ShowPreferenceOnStartup { get; set; } = true;
		public string LastSoftwareUpdateIndexViewed { get; set; }
		public bool DisableSoftwareUpdateFeature { get; set; }
		public bool HasDisplay { get; set; }
		public bool HasEthernet { get; set; }
		public bool IsExpandable { get; set; }
		public bool HasIsd { get; set; }
		public string Protocol { get; set; }
		public bool CveEnabled { get; set; }
		public bool LveEnabled { get; set; }
	}
}
