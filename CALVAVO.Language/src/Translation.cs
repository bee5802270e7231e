/*
 * Loads one culture's text table from an XML resource embedded in the assembly, and places a
 * per-user override file from the application-data folder on top of it. The constructor hashes the
 * resource bytes. It accepts the override file only when the file's stored compiledHash equals
 * that hash, so overrides written against other resource bytes are ignored. Lookups go through the
 * two-argument indexer, which returns the override, the compiled text, the English table's text
 * via Translations.Current, or an empty item. AddOverride checks placeholders against the English
 * text before OverridesPersistToFile writes the overrides back with the hash.
 */
namespace CALVAVO.Language
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Security.Cryptography;
	using System.Xml;

	/// <summary>
	/// Holds a key's text and the value of its enHash attribute. EnglishHash is 0 when the
	/// attribute is absent or not an integer, or when the item is an empty fallback from a lookup.
	/// </summary>
	public class TranslantionItem
	{
		public TextKey Key { get; private set; }

		public string Text { get; private set; }

		public int EnglishHash { get; private set; }

		public TranslantionItem(TextKey key, string text, int englishHash)
		{
			this.Key = key;
			this.Text = text;
			this.EnglishHash = englishHash;
		}

		/// <summary>
		/// Lets an item be used where a string is expected; a null item gives null instead of
		/// throwing.
		/// </summary>
		public static implicit operator string(TranslantionItem ti)
		{
			return (ti == null) ? null : ti.Text;
		}
	}

	public class Translation
	{
		/// <summary>
		/// Selects what the indexer reads: compiled only; overrides only; overrides, then compiled,
		/// then English; or overrides, then compiled, with no English.
		/// </summary>
		public enum EntryType
		{
			Original,
			Overridden,
			Blended,
			BlendedNoEnglishFallback
		}

		private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof (Translation));

		private readonly CultureInfo _culture;

		private readonly Dictionary<TextKey, TranslantionItem> _dicOverrides;

		private readonly Dictionary<TextKey, TranslantionItem> _dicCompiled;

		/// <summary>
		/// Base64 SHA-512 of the embedded resource bytes, written into the override file and
		/// compared when the file is loaded.
		/// </summary>
		private readonly string _compiledHash;

		/// <summary>
		/// Enumerates the live dictionary lazily, so calling AddOverride while iterating makes the
		/// dictionary enumerator throw InvalidOperationException.
		/// </summary>
		public IEnumerable<KeyValuePair<TextKey, TranslantionItem>> OverriddenValues()
		{
			foreach(KeyValuePair<TextKey,TranslantionItem> kvp in _dicOverrides)
			{
				yield return kvp;
			}
		}

		public IEnumerable<KeyValuePair<TextKey, TranslantionItem>> CompiledValues()
		{
			foreach(KeyValuePair<TextKey,TranslantionItem> kvp in _dicCompiled)
			{
				yield return kvp;
			}
		}

		public Translation(CultureInfo culture)
		{
			this._culture = culture;

			XmlDocument	doc = new XmlDocument();
			using (Stream s = this.GetType().Assembly.GetManifestResourceStream(this.ResourceName))
			{
				doc.Load(s);
				// Load has read the stream to its end; rewinding makes the hash cover the same
				// bytes that were parsed.
				s.Position = 0;
				SHA512Managed sha512 = new SHA512Managed();
				this._compiledHash = Convert.ToBase64String(sha512.ComputeHash(s));
			}
			this._dicCompiled = XmlToTranslations(doc);

			//
			// iterate over enumTextkeys
			//
			IEnumerable<TextKey> ieTextKeys = from TextKey tk in Enum.GetValues(typeof(TextKey)) where !this._dicCompiled.ContainsKey(tk) select tk;
			// One warning is logged for each TextKey value that has no entry in the compiled
			// resource; the set is not kept after construction.
			HashSet<TextKey> missingKeys = new HashSet<TextKey>(ieTextKeys);
			if (_log.IsWarnEnabled)
			{
				foreach(TextKey tk in missingKeys)
				{
					_log.WarnFormat("No {0} translation for {1}", culture.IetfLanguageTag, tk.ToString());
				}
			}
			// Starts empty and is replaced only after a successful load with a matching hash, so a
			// missing, mismatched or unreadable file leaves no overrides.
			this._dicOverrides = new Dictionary<TextKey, TranslantionItem>();
			if (this.OverridesFile.Exists)
			{
				try
				{
					XmlDocument overridesDoc = new XmlDocument();
					using (Stream s = this.OverridesFile.OpenRead())
					{
						overridesDoc.Load(s);
					}
					XmlNode node = overridesDoc.SelectSingleNode("translations/compiledHash");
					// A file with no compiledHash element, or with a hash of different resource
					// bytes, is skipped without logging.
					if (node != null && node.InnerText == this._compiledHash)
					{
						this._dicOverrides = XmlToTranslations(overridesDoc);
					}
				}
				catch (Exception)
				{
					_log.ErrorFormat("Error parsing {0}", this.OverridesFile);
				}
			}
		}

		public FileInfo OverridesFile
		{
			get
			{
				string path = $"calvavo.{this._culture.IetfLanguageTag}.override.xml";
				return new FileInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), path));
			}
		}

		public FileInfo OverridesPlusNormalFile
		{
			get
			{
				string path = $"calvavo.{this._culture.IetfLanguageTag}.all.xml";
				return new FileInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), path));
			}
		}

		public string ResourceName
		{
			get
			{
				// The tag is lower-cased, so culture de reads
				// CALVAVO.Language.Translations.de.xml.
				return $"CALVAVO.Language.Translations.{this._culture.IetfLanguageTag.ToLowerInvariant()}.xml";
			}
		}

		public void OverridesPersistToFile()
		{
			XmlDocument	doc	= CreateXmlDictionary(this._dicOverrides);
			//comp hash
			XmlNode compHash = doc.CreateElement("compiledHash");
			compHash.InnerText = this._compiledHash;
			// The compiledHash element sits beside the text elements; XmlToTranslations selects
			// only translations/text, so it never becomes an entry.
			doc.DocumentElement.AppendChild(compHash);

			if (this.OverridesFile.Exists)
			{
				this.OverridesFile.Delete();
			}
			doc.Save(this.OverridesFile.FullName);
		}

		public void AddOverride(TextKey textKey, string text)
		{
			// The stored hash comes from this culture's compiled entry, or is 0 when the resource
			// has no entry for the key.
			TranslantionItem original = this[textKey, EntryType.Original];
			int hash = original.EnglishHash;
			// Blank text removes the override, so lookups fall back to the compiled text.
			if (string.IsNullOrWhiteSpace(text))
			{
				if (this._dicOverrides.ContainsKey(textKey))
				{
					this._dicOverrides.Remove(textKey);
				}
			}
			else if (this.CanAddOverride(textKey, text))
			{
				this._dicOverrides[textKey] = new TranslantionItem(textKey, text, hash);
			}
			else
			{
				// Placeholders {0} to {9} that are in the English text but not in the override are
				// appended at the end. For example, English "{0} of {1}" with the text "von" is
				// stored as "von{0}{1}".
				string english = Translations.Current.English[textKey, EntryType.Original].Text;
				//add in the bracketed numbers that will be missing
				List<int> missingIndicees = (from i in Enumerable.Range(0, 10) where english.Contains("{" + i + "}") && !text.Contains("{" + i + "}") select i).ToList();
				foreach (int i in missingIndicees)
				{
					text += "{" + i + "}";
				}
				this._dicOverrides[textKey] = new TranslantionItem(textKey, text, hash);
			}
		}

		/// <summary>
		/// Counts up from {0} while the English original contains that placeholder, and rejects the
		/// text as soon as one of those placeholders is absent from it. For example, English
		/// "{0}/{1}" rejects "{1}". Indices after the first gap in the English text are not
		/// checked.
		/// </summary>
		public bool CanAddOverride(TextKey textKey, string text)
		{
			if (string.IsNullOrWhiteSpace(text))
			{
				return true;
			}
			string english = Translations.Current.English[textKey, EntryType.Original].Text;
			int i = 0;
			while (english.Contains("{" + i + "}"))
			{
				if (!text.Contains("{" + i + "}"))
				{
					return false;
				}
				i++;
			}
			return true;
		}

		/// <summary>
		/// No branch returns null: a missing key gives a new item with empty text and hash 0, so
		/// callers can read Text directly.
		/// </summary>
		public TranslantionItem this[TextKey key, EntryType entryType]
		{
			get
			{
				switch (entryType)
				{
				case EntryType.Original:
					if (this._dicCompiled.ContainsKey(key))
					{
						return this._dicCompiled[key];
					}
					else
					{
						return new TranslantionItem(key, "", 0);
					}
				case EntryType.Overridden:
					if (this._dicOverrides.ContainsKey(key))
					{
						return this._dicOverrides[key];
					}
					else
					{
						return new TranslantionItem(key, "", 0);
					}
				case EntryType.Blended:
					if (this._dicOverrides.ContainsKey(key))
					{
						return this._dicOverrides[key];
					}
					else if (this._dicCompiled.ContainsKey(key))
					{
						return this._dicCompiled[key];
					}
					else if (!this._culture.IetfLanguageTag.StartsWith("en"))
					{
						// The English table is read with the same Blended mode. Its tag starts
						// with en, so that lookup ends at its own override, compiled text or an
						// empty item.
						return Translations.Current[new CultureInfo("en")][key, entryType];
					}
					else
					{
						return new TranslantionItem(key, "", 0);
					}
				case EntryType.BlendedNoEnglishFallback:
					if (this._dicOverrides.ContainsKey(key))
					{
						return this._dicOverrides[key];
					}
					else if (this._dicCompiled.ContainsKey(key))
					{
						return this._dicCompiled[key];
					}
					else
					{
						return new TranslantionItem(key, "", 0);
					}
				}
				// Reached only for values outside the declared EntryType members.
				return new TranslantionItem(key, "", 0);
			}
		}

		/// <summary>
		/// The default lookup is Blended, so a key missing in a non-English culture still shows
		/// English text.
		/// </summary>
		public TranslantionItem this[TextKey key]
		{
			get
			{
				return this[key, EntryType.Blended];
			}
		}

		public static IEnumerable<TextKey> TextKeys
		{
			get
			{
				return System.Enum.GetValues(typeof(TextKey)).OfType<TextKey>();
			}
		}

		public static XmlDocument CreateXmlDictionary(IEnumerable<KeyValuePair<TextKey, TranslantionItem>> keyValues)
		{
			XmlDocument doc = new XmlDocument();
			doc.PreserveWhitespace = true;
			XmlNode node = doc.CreateElement("translations");
			doc.AppendChild(node);

			foreach(KeyValuePair<TextKey,TranslantionItem> kvp in keyValues)
			{
				XmlNode newNode	= doc.CreateElement("text");
				newNode.InnerText	= kvp.Value.Text;
				XmlAttribute idAttribute	= doc.CreateAttribute("id");
				idAttribute.Value	= Enum.GetName(typeof(TextKey), kvp.Key);
				newNode.Attributes.Append(idAttribute);
				XmlAttribute hashAttribute	= doc.CreateAttribute("enHash");
				hashAttribute.Value	= kvp.Value.EnglishHash.ToString();
				newNode.Attributes.Append(hashAttribute);
				node.AppendChild(newNode);
			}

			return doc;
		}

		/// <summary>
		/// Builds the key map from translations/text elements whose id parses as a TextKey, and
		/// skips elements with any other id. When an id appears twice, the later element replaces
		/// the earlier one.
		/// </summary>
		private static Dictionary<TextKey, TranslantionItem> XmlToTranslations(XmlDocument doc)
		{
			Dictionary<TextKey, TranslantionItem> dictionary = new Dictionary<TextKey, TranslantionItem>();
			foreach (XmlElement element in doc.SelectNodes("translations/text").OfType<XmlElement>())
			{
				XmlAttribute attribute = element.Attributes["id"];
				TextKey tk;
				if (System.Enum.TryParse<TextKey>(attribute.Value, out tk))
				{
					if (dictionary.ContainsKey(tk))
					{
						dictionary.Remove(tk);
					}
					// Nested translation elements are removed before InnerText is read, so their
					// text stays out of the entry; this changes the document passed in.
					foreach (XmlNode xmlNode in element.GetElementsByTagName("translation").OfType<XmlNode>().ToArray())
					{
						xmlNode.ParentNode.RemoveChild(xmlNode);
					}
					// Hash stays 0 when enHash is absent, and TryParse also sets 0 when the value
					// is not an integer.
					int hash = 0;
					if (element.Attributes["enHash"] != null)
					{
						int.TryParse(element.Attributes["enHash"].Value, out hash);
					}
					TranslantionItem ti = new TranslantionItem(tk, element.InnerText, hash);
					dictionary.Add(tk, ti);
				}
			}
			return dictionary;
		}
	}
}
