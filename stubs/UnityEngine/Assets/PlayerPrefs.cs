// Stand-in for UnityEngine's PlayerPrefs: int/float/string values kept in PlayerPrefs.json under Host.DataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Host.DataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null && loadedFrom == Host.DataPath)
					return values;
				values = new Dictionary<string, object>();
				loadedFrom = Host.DataPath;
				if (File.Exists(FilePath))
					foreach (KeyValuePair<string, JToken> p in JObject.Parse(File.ReadAllText(FilePath)))
						values[p.Key] = p.Value.Type == JTokenType.Integer ? (object)(int)p.Value : p.Value.Type == JTokenType.Float ? (object)(float)p.Value : (string)p.Value;
				return values;
			}
		}

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			// Unity keeps changes in memory until Save or quit, while this stub rewrites the whole
			// file on every Set.
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }

		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }

		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }

		public static void SetInt(string key, int value) { Set(key, value); }

		public static void SetFloat(string key, float value) { Set(key, value); }

		public static void SetString(string key, string value) { Set(key, value); }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
				Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save()
		{
			Directory.CreateDirectory(Host.DataPath);
			string temp = FilePath + ".tmp";
			File.WriteAllText(temp, JsonConvert.SerializeObject(Values, Formatting.Indented));
			File.Move(temp, FilePath, true);
		}
	}
}
