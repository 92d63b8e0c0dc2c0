// Stands in for the Unity engine: PlayerPrefs, kept in memory and written by Save() to a file under
// Application.persistentDataPath (read back on first use).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		// Each value is saved as [type, text], type "int", "float" or "string".
		static Dictionary<string, object> Values
		{
			get
			{
				if (s_values == null)
				{
					s_values = new Dictionary<string, object>();
					if (File.Exists(FilePath))
					{
						var saved = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath));
						foreach (KeyValuePair<string, string[]> entry in saved)
						{
							string type = entry.Value[0];
							string text = entry.Value[1];
							s_values[entry.Key] = type == "int" ? int.Parse(text, CultureInfo.InvariantCulture)
								: type == "float" ? (object)float.Parse(text, CultureInfo.InvariantCulture) : text;
						}
					}
				}
				return s_values;
			}
		}

		internal static void ResetMemory()
		{
			s_values = null;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		public static void Save()
		{
			Dictionary<string, string[]> saved = new Dictionary<string, string[]>();
			foreach (KeyValuePair<string, object> entry in Values)
			{
				object v = entry.Value;
				string type = v is int ? "int" : v is float ? "float" : "string";
				saved[entry.Key] = new[] { type, Convert.ToString(v, CultureInfo.InvariantCulture) };
			}
			File.WriteAllText(FilePath, JsonSerializer.Serialize(saved));
		}
	}
}
