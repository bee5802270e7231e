using System;
using System.Globalization;
using System.IO;
using System.Threading;
using CALVAVO.Language;
using Xunit;

namespace CALVAVO.Language.Tests
{
	public class TranslationsTests
	{
		[Fact]
		public void LooksUpTextsForEnglishAndGerman()
		{
			Assert.Equal("ADD", (string)Translations.Current.English[TextKey.ADD]);
			Assert.Equal("CALVAVO_SC26_SERIES", (string)Translations.Current[new CultureInfo("de")][TextKey.CALVAVO_SC26_SERIES]);
			// A regional culture gives the very same Translation instance as its neutral one, so
			// "de-AT" uses the "de" table.
			Assert.Same(Translations.Current[new CultureInfo("de")], Translations.Current[new CultureInfo("de-AT")]);
		}

		[Fact]
		public void UnsupportedCultureFallsBackToEnglish()
		{
			// CurrentCulture belongs to the thread, which other tests may run on, so it is put
			// back in the finally block.
			CultureInfo saved = Thread.CurrentThread.CurrentCulture;
			try
			{
				Thread.CurrentThread.CurrentCulture = new CultureInfo("fr-FR");
				Assert.Equal("en", Translations.GetCultureInfo().Name);
				// GetCultureInfo falls back to "en", but the indexer itself gives null for a
				// culture with no translation.
				Assert.Null(Translations.Current[new CultureInfo("fr")]);
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = saved;
			}
		}

		[Fact]
		public void OverridesArePersistedAndReadBack()
		{
			Translation de = Translations.Current[new CultureInfo("de")];
			// This is the overrides file of the shared German translation; it is deleted at the
			// end so later runs start without overrides.
			FileInfo file = de.OverridesFile;
			Directory.CreateDirectory(file.DirectoryName);
			try
			{
				de.AddOverride(TextKey.ADD, "Hinzufügen");
				Assert.Equal("Hinzufügen", (string)de[TextKey.ADD]);
				de.OverridesPersistToFile();

				// A new Translation reads the persisted file, apart from the shared instance
				// changed above.
				Translation reread = new Translation(new CultureInfo("de"));
				Assert.Equal("Hinzufügen", (string)reread[TextKey.ADD, Translation.EntryType.Overridden]);
				Assert.Equal("ADD", (string)reread[TextKey.ADD, Translation.EntryType.Original]);

				// An override of only whitespace is not used: the lookup gives the original text
				// again.
				de.AddOverride(TextKey.ADD, " ");
				Assert.Equal("ADD", (string)de[TextKey.ADD]);
			}
			finally
			{
				file.Delete();
			}
		}
	}
}
