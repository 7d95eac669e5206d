// Stand-in for the Unity engine's PlayerPrefs: keys with an int, float or string value, kept in one JSON file
// PlayerPrefs.json in Application.persistentDataPath, read on first use and written by Save (and on Quit).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		// The file holds { "key": { "int": 1 } | { "float": 1.5 } | { "string": "x" }, ... }.
		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				try
				{
					if (File.Exists(FilePath) && JsonNode.Parse(File.ReadAllText(FilePath)) is JsonObject root)
						foreach (var kv in root)
						{
							if (kv.Value is not JsonObject v) continue;
							if (v["int"] != null) values[kv.Key] = v["int"].GetValue<int>();
							else if (v["float"] != null) values[kv.Key] = v["float"].GetValue<float>();
							else if (v["string"] != null) values[kv.Key] = v["string"].GetValue<string>();
						}
				}
				catch (System.Exception e)
				{
					// A missing or unparsable file leaves every key unset, with only this warning,
					// and the next Save writes over that file.
					Debug.LogWarning("PlayerPrefs: could not read " + FilePath + ": " + e.Message);
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => Values[key] = value;
		public static void SetFloat(string key, float value) => Values[key] = value;
		public static void SetString(string key, string value) => Values[key] = value ?? "";

		public static void Save()
		{
			if (values == null) return;
			var root = new JsonObject();
			foreach (var kv in values)
			{
				if (kv.Value is int i) root[kv.Key] = new JsonObject { ["int"] = i };
				else if (kv.Value is float f) root[kv.Key] = new JsonObject { ["float"] = f };
				else root[kv.Key] = new JsonObject { ["string"] = (string)kv.Value };
			}
			File.WriteAllText(FilePath, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
		}

		/// <summary>
		/// Drops the cached keys without saving, so the next read loads the file again; the public
		/// PlayerPrefs has no such member.
		/// </summary>
		internal static void Reset() { values = null; }
	}
}
