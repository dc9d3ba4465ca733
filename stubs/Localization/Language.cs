// Stands in for the localization package's Language: texts of a tab-separated sheet in Resources
// (a column a language), the chosen language kept in PlayerPrefs.
using System.Collections.Generic;
using UnityEngine;

public static class Language
{
	const string prefsKey = "language";
	static readonly string defaultLang = ScriptableObject.CreateInstance<LocalizationSettings> ().defaultLangCode;
	static readonly Dictionary<string, Dictionary<string, string>> sheets = new Dictionary<string, Dictionary<string, string>> ();

	public static string Get (string key)
	{
		return Get (key, "Localisation");
	}

	public static string Get (string key, string sheet)
	{
		return ArabicSupport.ArabicFixer.Fix (Text (key, sheet));
	}

	public static string GetUnfixed (string key)
	{
		return Text (key, "Localisation");
	}

	public static LanguageCode CurrentLanguage ()
	{
		return LocalizationSettings.GetLanguageEnum (PlayerPrefs.HasKey (prefsKey) ? PlayerPrefs.GetString (prefsKey) : defaultLang);
	}

	public static void SwitchLanguage (string code)
	{
		LanguageCode language = LocalizationSettings.GetLanguageEnum (code);
		PlayerPrefs.SetString (prefsKey, language.ToString ());
		PlayerPrefs.Save ();
		foreach (GameObject go in Object.FindObjectsOfType (typeof (GameObject)))
			go.SendMessage ("ChangedLanguage", language, SendMessageOptions.DontRequireReceiver);
	}

	// A key missing in the language falls back to the default language, then to the key itself.
	static string Text (string key, string sheet)
	{
		Dictionary<string, string> texts;
		if (!sheets.TryGetValue (sheet, out texts))
			sheets [sheet] = texts = Load (sheet);
		string text;
		if (texts.TryGetValue (CurrentLanguage () + ":" + key, out text) || texts.TryGetValue (defaultLang + ":" + key, out text))
			return text;
		return key;
	}

	// First row: KEY and the language codes; then a key and its texts, tab-separated ("\n" is a newline).
	static Dictionary<string, string> Load (string sheet)
	{
		Dictionary<string, string> texts = new Dictionary<string, string> ();
		string[] rows = Resources.Load<TextAsset> (sheet).text.Split ('\n');
		string[] langs = rows [0].TrimEnd ('\r').Split ('\t');
		for (int r = 1; r < rows.Length; r++) {
			string[] cells = rows [r].TrimEnd ('\r').Split ('\t');
			for (int c = 1; c < cells.Length && c < langs.Length; c++) {
				if (cells [c] != string.Empty)
					texts [langs [c] + ":" + cells [0]] = cells [c].Replace ("\\n", "\n").UnescapeXML ();
			}
		}
		return texts;
	}
}
