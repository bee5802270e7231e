/*
 * Keeps one lazily created Translation per requested culture behind a process-wide instance. The
 * indexer caches each culture it resolves. A specific culture is mapped onto the first supported
 * culture whose tag is a prefix of its own, and the two share one Translation object. Cultures
 * that cannot be mapped give null.
 */
namespace CALVAVO.Language
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;

	public class Translations
	{
		private Dictionary<CultureInfo, Translation> _translations = new Dictionary<CultureInfo, Translation>();

		private static Translations _singleton;

		private static readonly CultureInfo _englishCulture = new CultureInfo("en");

		private Translations()
		{
		}

		public static Translations Current
		{
			get
			{
				if (_singleton == null)
				{
					_singleton = new Translations();
				}
				return _singleton;
			}
		}

		public Translation English
		{
			get
			{
				return this[_englishCulture];
			}
		}

		/// <summary>
		/// For example, de-AT is not in the list but starts with de, so it gets the de Translation.
		/// That object is also stored under de-AT, so later calls return it from the cache.
		/// </summary>
		public Translation this[CultureInfo culture]
		{
			get
			{
				if (this._translations.ContainsKey(culture))
				{
					return this._translations[culture];
				}
				else if (SupportedLanuages.Contains(culture))
				{
					this._translations.Add(culture, new Translation(culture));
					return this._translations[culture];
				}
				else if (SupportedLanuages.Any((CultureInfo sl) => culture.IetfLanguageTag.StartsWith(sl.IetfLanguageTag)))
				{
					CultureInfo supported = SupportedLanuages
							.First((CultureInfo sl) => culture.IetfLanguageTag.StartsWith(sl.IetfLanguageTag));
					Translation t = this[supported];
					this._translations.Add(culture, t);
					return this._translations[culture];
				}
				else if (culture.Name == "zh-HK")
				{
					if (SupportedLanuages.Any((CultureInfo sl) => sl.Name == "zh-TW"))
					{
						return this[SupportedLanuages.First((CultureInfo sl) => sl.Name == "zh-TW")];
					}
				}
				if (culture.Name == "zh-TW")
				{
					if (SupportedLanuages.Any((CultureInfo sl) => sl.Name == "zh-HK"))
					{
						return this[SupportedLanuages.First((CultureInfo sl) => sl.Name == "zh-HK")];
					}
				}
				return null;
			}
		}

		public static bool IsSupportedCulture(CultureInfo culture)
		{
			return SupportedLanuages.Contains(culture);
		}

		/// <summary>
		/// Needs an exact match, so a current culture of de-DE gives English, even though the
		/// indexer would map de-DE to de.
		/// </summary>
		public static CultureInfo GetCultureInfo()
		{
			CultureInfo ci	= CultureInfo.CurrentCulture;
			if(!IsSupportedCulture(ci))
			{
				ci	= _englishCulture;
			}
			return ci;
		}

		public static IEnumerable<CultureInfo> SupportedLanuages
		{
			get
			{
				yield return new CultureInfo("en");
				yield return new CultureInfo("de");
			}
		}
	}
}
