using System;
using System.IO;
using System.Linq;
using CALVAVO.App;
using Xunit;

namespace CALVAVO.App.Tests
{
	public class SettingsProviderTests
	{
		[Fact]
		public void RecentFilesAndPreferencesSurviveANewInstance()
		{
			// A fresh directory per run keeps runs from sharing a settings file; the finally block
			// removes it again.
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			string file = Path.Combine(dir, "settings.xml");
			try
			{
				SettingsProvider settings = SettingsProvider.Load(file);
				settings.RecordFile(new FileInfo(Path.Combine(dir, "a.xml")));
				settings.RecordFile(new FileInfo(Path.Combine(dir, "b.xml")));
				// Recording a.xml a second time must not add a second entry; the assert below
				// expects exactly a.xml, then b.xml.
				settings.RecordFile(new FileInfo(Path.Combine(dir, "a.xml")));
				settings.LastDirectory = new DirectoryInfo(dir);
				settings.EuroIcons = true;
				settings.Persist();

				// A new Load sees only what Persist wrote to the file.
				SettingsProvider reloaded = SettingsProvider.Load(file);
				Assert.Equal(new[] { "a.xml", "b.xml" }, reloaded.RecentFiles().Select(f => f.Name));
				Assert.Equal(new DirectoryInfo(dir).FullName, reloaded.LastDirectory.FullName);
				Assert.True(reloaded.EuroIcons);
			}
			finally
			{
				if (Directory.Exists(dir)) Directory.Delete(dir, true);
			}
		}
	}
}
