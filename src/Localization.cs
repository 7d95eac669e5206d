using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The game's texts by key, from Resources/Localization/&lt;Language&gt;.txt: one "Key = Text" a
/// line, \n for a line break. The system's language is used when there is a file for it, English
/// otherwise; a key with no text gives the key itself.
/// </summary>
public static class Localization
{
	static Dictionary<string, string> strings;
	static string language;

	public static string activeLanguage {
		get {
			load();
			return language;
		}
	}

	public static string systemLanguage {
		get { return CultureInfo.CurrentUICulture.EnglishName; }
	}

	public static string Localize(string key)
	{
		load();
		string text;
		return strings.TryGetValue(key, out text) ? text : key;
	}

	static void load()
	{
		if (strings != null)
			return;
		strings = new Dictionary<string, string>();
		language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "iv" ? "English" : new CultureInfo(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName).EnglishName;
		TextAsset file = Resources.Load<TextAsset>("Localization/" + language);
		if (file == null) {
			language = "English";
			file = Resources.Load<TextAsset>("Localization/" + language);
		}
		foreach (string line in file.text.Split('\n')) {
			int equals = line.IndexOf(" = ");
			if (equals <= 0 || line.StartsWith("#"))
				continue;
			strings[line.Substring(0, equals).Trim()] = line.Substring(equals + 3).TrimEnd('\r').Replace("\\n", "\n");
		}
	}
}
