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

		static List<string> languages;
		static Dictionary<string, string[]> terms;

		// The chosen language is kept in PlayerPrefs, so it lasts as long as the player's other settings.
		public static string CurrentLanguage
		{
			get
			{
				string language = PlayerPrefs.GetString(LanguageKey, string.Empty);
				return Languages.Contains(language) ? language : Languages[0];
			}
			set
			{
				if (Languages.Contains(value))
					PlayerPrefs.SetString(LanguageKey, value);
			}
		}

		public static List<string> GetAllLanguages(bool skipDisabled = true)
		{
			return new List<string>(Languages);
		}

		// The term's text in the current language; English where that is empty; the term itself where the file lacks it.
		internal static string GetTranslation(string term)
		{
			string[] texts;
			if (term == null || !Terms.TryGetValue(term, out texts))
				return term;
			string text = texts[Languages.IndexOf(CurrentLanguage)];
			return text.Length > 0 ? text : texts[0];
		}

		static List<string> Languages
		{
			get { Load(); return languages; }
		}

		static Dictionary<string, string[]> Terms
		{
			get { Load(); return terms; }
		}

		// Header: Key,English,<other languages>; then one row per term.
		static void Load()
		{
			if (terms != null)
				return;
			string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "I2Terms.csv"));
			List<string> header = SplitCsvLine(lines[0]);
			var loadedTerms = new Dictionary<string, string[]>();
			for (int i = 1; i < lines.Length; i++)
			{
				if (lines[i].Trim().Length == 0)
					continue;
				List<string> cells = SplitCsvLine(lines[i]);
				var texts = new string[header.Count - 1];
				for (int j = 0; j < texts.Length; j++)
					texts[j] = j + 1 < cells.Count ? cells[j + 1] : string.Empty;
				loadedTerms[cells[0]] = texts;
			}
			languages = header.GetRange(1, header.Count - 1);
			terms = loadedTerms;
		}

		// Cells are separated by commas; a cell in double quotes may hold commas, and "" inside it is one quote.
		static List<string> SplitCsvLine(string line)
		{
			var cells = new List<string>();
			var cell = new System.Text.StringBuilder();
			bool quoted = false;
			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i];
				if (quoted)
				{
					if (c == '"' && i + 1 < line.Length && line[i + 1] == '"') { cell.Append('"'); i++; }
					else if (c == '"') quoted = false;
					else cell.Append(c);
				}
				else if (c == '"') quoted = true;
				else if (c == ',') { cells.Add(cell.ToString()); cell.Clear(); }
				else cell.Append(c);
			}
			cells.Add(cell.ToString());
			return cells;
		}
	}
}
