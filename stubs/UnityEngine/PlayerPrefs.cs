// Stand-in for Unity's PlayerPrefs, which NGUI's Localization uses to keep the chosen language:
// string values kept in a file under Application.persistentDataPath, so they last between runs.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string PrefsFile { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string> Read()
		{
			string file = PrefsFile;
			if (!File.Exists(file)) return new Dictionary<string, string>();
			return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file));
		}

		static void Write(Dictionary<string, string> prefs)
		{
			File.WriteAllText(PrefsFile, JsonSerializer.Serialize(prefs));
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Read().TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Dictionary<string, string> prefs = Read();
			prefs[key] = value;
			Write(prefs);
		}

		public static void DeleteKey(string key)
		{
			Dictionary<string, string> prefs = Read();
			if (prefs.Remove(key)) Write(prefs);
		}
	}
}
