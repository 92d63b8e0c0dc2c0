using System.Collections.Generic;
using System.Text.RegularExpressions;
using Velrilix.Library.Clubs;
using Velrilix.Library.Localization;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// The game's translations: the string table of the current culture (LocalizationManager,
	/// Resources/Localization/&lt;culture code&gt;). A key with no translation reads as its default
	/// text, or else as the key itself without its "BP#" prefix (keys are the English text).
	/// </summary>
	public class Localizations : LocalizationManager
	{
		private const string KeyPrefix = "BP#";

		private static readonly Dictionary<string, RDLocalization.LanguageKey> s_languages = new Dictionary<string, RDLocalization.LanguageKey>
		{
			{ "en", RDLocalization.LanguageKey.English },
			{ "de", RDLocalization.LanguageKey.German },
			{ "es", RDLocalization.LanguageKey.Spanish },
			{ "fr", RDLocalization.LanguageKey.French },
			{ "it", RDLocalization.LanguageKey.Italian },
			{ "ja", RDLocalization.LanguageKey.Japanese },
			{ "ko", RDLocalization.LanguageKey.Korean },
			{ "pt", RDLocalization.LanguageKey.PT },
			{ "ru", RDLocalization.LanguageKey.Russian },
			{ "tr", RDLocalization.LanguageKey.TR },
			{ "zh-Hant", RDLocalization.LanguageKey.TraditionalChinese },
			{ "zh-Hans", RDLocalization.LanguageKey.SimplifiedChinese }
		};

		private static Localizations s_instance;

		public Localizations(CasualDataStoreController dataStoreController)
		{
			s_instance = this;
		}

		/// <summary>
		/// The game's translations (the last created), or null before the game made them.
		/// </summary>
		public static Localizations Get()
		{
			return s_instance;
		}

		public string TranslateString(string key, string defaultText = null)
		{
			string text = GetTextTranslation(key);
			if (!string.IsNullOrEmpty(text))
			{
				return text;
			}
			if (defaultText != null)
			{
				return defaultText;
			}
			return (key != null && key.StartsWith(KeyPrefix)) ? key.Substring(KeyPrefix.Length) : key;
		}

		/// <summary>
		/// The current culture's code ("en", "de", ...).
		/// </summary>
		public string GetCultureCode()
		{
			return CurrentCulture;
		}

		/// <summary>
		/// The language of a culture code; a code of no listed language reads as English.
		/// </summary>
		public RDLocalization.LanguageKey GetLanguageFromCode(string code)
		{
			RDLocalization.LanguageKey language;
			if (code != null && (s_languages.TryGetValue(code, out language) || s_languages.TryGetValue(code.Split('-')[0], out language)))
			{
				return language;
			}
			return RDLocalization.LanguageKey.English;
		}

		public void SetCurrentLanguage(RDLocalization.LanguageKey language)
		{
			foreach (KeyValuePair<string, RDLocalization.LanguageKey> entry in s_languages)
			{
				if (entry.Value == language)
				{
					ChangeLanguage(entry.Key);
					return;
				}
			}
		}

		/// <summary>
		/// The message shown for a club server response: the translation of "ClubResponseCode.&lt;name&gt;",
		/// else the code's name in words.
		/// </summary>
		public string MapClubResponseCodeToString(ClubResponseCode code)
		{
			string name = code.ToString();
			return TranslateString("ClubResponseCode." + name, Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", " "));
		}
	}
}
