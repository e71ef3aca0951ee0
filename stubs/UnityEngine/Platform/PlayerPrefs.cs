// Stands in for Unity's PlayerPrefs: kept in memory; Save writes them to a file under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static partial class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.json";
		static Dictionary<string, string> prefs;

		static PlayerPrefs() { Engine.Resetting += Unload; }

		internal static void Unload() { prefs = null; }

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				string path = FilePath;
				prefs = path != null && File.Exists(path)
					? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
					: new Dictionary<string, string>();
				return prefs;
			}
		}

		static string FilePath
		{
			get { return string.IsNullOrEmpty(Application.persistentDataPath) ? null : Path.Combine(Application.persistentDataPath, FileName); }
		}

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Prefs.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value) { Prefs[key] = value; }

		public static void DeleteAll() { Prefs.Clear(); }

		public static void Save()
		{
			string path = FilePath;
			// Unity keeps PlayerPrefs in the platform's own storage, not under persistentDataPath;
			// here nothing is written while that path is empty.
			if (path == null) return;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, JsonSerializer.Serialize(Prefs));
		}
	}
}
