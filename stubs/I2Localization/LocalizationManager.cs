// Stands in for I2 Localization's LocalizationManager: the languages come from the game's terms file (I2Terms.csv).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		const string LanguageKey = "Language";

		static readonly List<string> languages;
		static readonly Dictionary<string, string[]> terms = new Dictionary<string, string[]>();

		// Header: Key,English,<other languages>; then one row per term, a text for each language. No cell holds a comma.
		static LocalizationManager()
		{
			string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "I2Terms.csv"));
			languages = new List<string>(lines[0].Split(','));
			languages.RemoveAt(0);
			for (int i = 1; i < lines.Length; i++)
			{
				string[] cells = lines[i].Split(',');
				terms[cells[0]] = cells[1..];
			}
		}

		// The chosen language is kept in PlayerPrefs, so it lasts as long as the player's other settings.
		public static string CurrentLanguage
		{
			get
			{
				string language = PlayerPrefs.GetString(LanguageKey, string.Empty);
				return languages.Contains(language) ? language : languages[0];
			}
			set
			{
				if (languages.Contains(value))
					PlayerPrefs.SetString(LanguageKey, value);
			}
		}

		public static List<string> GetAllLanguages(bool skipDisabled)
		{
			return new List<string>(languages);
		}

		// The term's text in the current language; the term itself where the file lacks it.
		internal static string GetTranslation(string term)
		{
			string[] texts;
			if (term == null || !terms.TryGetValue(term, out texts))
				return term;
			return texts[languages.IndexOf(CurrentLanguage)];
		}
	}
}
