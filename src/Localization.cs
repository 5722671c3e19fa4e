/*
 * Loads a tab-separated strings table from Resources into one dictionary per language, then serves
 * lookups for the current language and applies its font to UI Text. The static constructor starts
 * in English and loads the table. Changing Language swaps the font and broadcasts a
 * LanguageChangedMessage, and LoadData sends the same message after reloading. Lookups index by
 * the current language, so that language must be a column in the table.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public static class Localization
{
	private struct LocalStrings
	{
		public Dictionary<string, string> Keys;

		public string GetString(string key)
		{
			// TryGetValue leaves value null when the key is absent.
			Keys.TryGetValue(key, out var value);
			return value;
		}
	}

	public const string StringsAssetName = "Local";

	private static Dictionary<GameLanguage, LocalStrings> _strings;

	private static GameLanguage _language;

	private static Font _font;

	public static GameLanguage Language
	{
		get
		{
			return _language;
		}
		set
		{
			// Assigning the current language again does nothing, so no message is sent.
			if (_language != value)
			{
				_language = value;
				_font = ScriptableSingleton<GameSettings>.Instance.GetFontData(_language).Font;
				MessagesSystem.Send(null, new LanguageChangedMessage(value));
			}
		}
	}

	static Localization()
	{
		_language = GameLanguage.English;
		_font = ScriptableSingleton<GameSettings>.Instance.GetFontData(_language).Font;
		LoadData();
	}

	/// <summary>
	/// Null or empty keys return "" without logging; a missing key or empty value is logged and
	/// returned as is, so the caller gets null or "".
	/// </summary>
	public static string GetString(string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			return "";
		}
		string result = _strings[Language].GetString(key);
		if (string.IsNullOrEmpty(result))
		{
			Debug.LogErrorFormat("Key [{0}] not found!", new object[1] { key });
		}
		return result;
	}

	public static void LocalizeText(Text text, string key)
	{
		// The font is only reassigned when it differs.
		if (text.font != _font)
		{
			text.font = _font;
		}
		text.text = GetString(key);
	}

	public static void LocalizeTextFormat(Text text, string key, params object[] data)
	{
		if (text.font != _font)
		{
			text.font = _font;
		}
		text.text = string.Format(GetString(key), data);
	}

	public static IEnumerable<string> GetKeys()
	{
		return _strings[Language].Keys.Keys;
	}

	public static void LoadData(bool debugMode = false)
	{
		// Cleared first, so a missing or empty asset leaves no languages loaded.
		_strings = new Dictionary<GameLanguage, LocalStrings>();
		TextAsset textAsset = Resources.Load<TextAsset>(StringsAssetName);
		if (textAsset == null)
		{
			Debug.LogError("Strings asset not found!");
			return;
		}
		// Rows are split on '\n'; the Trim calls below also drop any trailing '\r'.
		string[] lines = textAsset.text.Split('\n');
		if (!lines.Any())
		{
			Debug.LogError("Strings asset is empty!");
			return;
		}
		List<GameLanguage> languages = new List<GameLanguage>();
		// In the header row, column 0 is unused and each later column names a language, parsed
		// case-insensitively; blank or unknown names are skipped with a warning.
		string[] header = lines.First().Split('\t');
		for (int i = 1; i < header.Length; i++)
		{
			string languageName = header[i].Trim();
			if (string.IsNullOrEmpty(languageName))
			{
				continue;
			}
			if (!EnumUtils.TryParse<GameLanguage>(languageName, out var language, true))
			{
				Debug.LogWarningFormat("Language [{0}] not found!", new object[1] { languageName });
				continue;
			}
			languages.Add(language);
			_strings[language] = new LocalStrings
			{
				Keys = new Dictionary<string, string>()
			};
		}
		for (int j = 1; j < lines.Length; j++)
		{
			string[] cells = lines[j].Split('\t');
			string key = cells[0].Trim();
			if (string.IsNullOrEmpty(key))
			{
				continue;
			}
			for (int k = 0; k < languages.Count; k++)
			{
				GameLanguage language = languages[k];
				// Language k reads cell k+1, and debug mode shows "[key]" in place of every text.
				// A row shorter than the header makes this index throw.
				string value = (debugMode ? string.Format("[{0}]", key) : cells[k + 1].Trim());
				// Turns the two-character sequence backslash-n written in the table into a real
				// line break.
				value = value.Replace("\\n", "\n");
				// Dictionary.Add throws if the same key appears in two rows.
				_strings[language].Keys.Add(key, value);
			}
		}
		MessagesSystem.Send(null, new LanguageChangedMessage(_language));
	}
}
