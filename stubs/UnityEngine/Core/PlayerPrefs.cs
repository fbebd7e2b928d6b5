// Stand-in for UnityEngine.PlayerPrefs: keys kept in PlayerPrefs.json in Application.persistentDataPath, written on each change.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, JToken> s_Values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, JToken> Values
		{
			get
			{
				if (s_Values == null)
				{
					s_Values = new Dictionary<string, JToken>();
					try
					{
						if (File.Exists(FilePath))
						{
							var obj = JObject.Parse(File.ReadAllText(FilePath));
							foreach (var p in obj.Properties())
								s_Values[p.Name] = p.Value;
						}
					}
					catch (Exception e)
					{
						Debug.LogWarning("PlayerPrefs: could not read " + FilePath + ": " + e.Message);
					}
				}
				return s_Values;
			}
		}

		static void Set(string key, JToken value)
		{
			Values[key] = value;
			// Unity keeps changes in memory until Save is called or the application quits; this
			// stub rewrites the whole file on every set, on DeleteKey and on DeleteAll.
			Save();
		}

		public static void SetInt(string key, int value) { Set(key, new JValue(value)); }
		public static void SetFloat(string key, float value) { Set(key, new JValue(value)); }
		public static void SetString(string key, string value) { Set(key, new JValue(value)); }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			JToken v;
			if (Values.TryGetValue(key, out v) && v.Type == JTokenType.Integer)
				return v.Value<int>();
			return defaultValue;
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }

		public static float GetFloat(string key, float defaultValue)
		{
			JToken v;
			if (Values.TryGetValue(key, out v) && (v.Type == JTokenType.Float || v.Type == JTokenType.Integer))
				return v.Value<float>();
			return defaultValue;
		}

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue)
		{
			JToken v;
			if (Values.TryGetValue(key, out v) && v.Type == JTokenType.String)
				return v.Value<string>();
			return defaultValue;
		}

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
			if (s_Values == null)
				return;
			var obj = new JObject();
			foreach (var kv in s_Values)
				obj[kv.Key] = kv.Value;
			File.WriteAllText(FilePath, obj.ToString(Formatting.Indented));
		}

		// Forgets the cached values (the file is read again on next use).
		internal static void Unload() { s_Values = null; }
	}
}
