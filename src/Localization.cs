using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

/// <summary>
/// Static text lookup keyed by the current language. Strings come from a tab-separated table whose
/// header row names the languages and whose first column holds the keys.
/// </summary>
public static class Localization
{
	private struct LocalStrings
	{
		public Dictionary<string, string> Keys;

		public string GetString(string key)
		{
			// A missing key leaves value null, so callers get null rather than an exception.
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
			// Setting the same language again does nothing, so listeners only hear about real
			// changes.
			if (_language != value)
			{
				_language = value;
				// The font is swapped before the message goes out, so listeners that relocalize
				// already see the new font.
				_font = ScriptableSingleton<GameSettings>.Instance.GetFontData(_language).Font;
				MessagesSystem.Send(null, new LanguageChangedMessage(value));
			}
		}
	}

	/// <summary>
	/// The static constructor starts in English and loads the table on first use of any member.
	/// </summary>
	static Localization()
	{
		_language = GameLanguage.English;
		_font = ScriptableSingleton<GameSettings>.Instance.GetFontData(_language).Font;
		LoadData();
	}

	public static string GetString(string key)
	{
		// An empty or null key yields an empty string and logs nothing.
		if (string.IsNullOrEmpty(key))
		{
			return "";
		}
		// This throws if the table failed to load or the current language had no column, because
		// _strings has no entry for it then.
		string result = _strings[Language].GetString(key);
		if (string.IsNullOrEmpty(result))
		{
			Debug.LogErrorFormat("Key [{0}] not found!", new object[1] { key });
		}
		return result;
	}

	public static void LocalizeText(Text text, string key)
	{
		// The font is only assigned when it differs, which avoids dirtying the Text component
		// without need.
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
		// The translated string is used as the format pattern, so literal braces in a translation
		// must be doubled.
		text.text = string.Format(GetString(key), data);
	}

	public static IEnumerable<string> GetKeys()
	{
		return _strings[Language].Keys.Keys;
	}

	/// <summary>
	/// debugMode replaces every value with its bracketed key, for example "[title]", so
	/// untranslated keys are easy to spot on screen.
	/// </summary>
	public static void LoadData(bool debugMode = false)
	{
		_strings = new Dictionary<GameLanguage, LocalStrings>();
		TextAsset textAsset = Resources.Load<TextAsset>(StringsAssetName);
		if (textAsset == null)
		{
			Debug.LogError("Strings asset not found!");
			return;
		}
		string[] array = textAsset.text.Split('\n');
		if (!array.Any())
		{
			Debug.LogError("Strings asset is empty!");
			return;
		}
		List<GameLanguage> list = new List<GameLanguage>();
		string[] array2 = array.First().Split('\t');
		// Column 0 of the header is the key column, so language columns start at index 1.
		for (int i = 1; i < array2.Length; i++)
		{
			string text = array2[i].Trim();
			if (string.IsNullOrEmpty(text))
			{
				continue;
			}
			// Language names are parsed without regard to case. Unknown columns are skipped, and
			// later rows are still read by their position in the language list.
			if (!EnumUtils.TryParse<GameLanguage>(text, out var result, true))
			{
				Debug.LogWarningFormat("Language [{0}] not found!", new object[1] { text });
				continue;
			}
			list.Add(result);
			_strings[result] = new LocalStrings
			{
				Keys = new Dictionary<string, string>()
			};
		}
		for (int j = 1; j < array.Length; j++)
		{
			string[] array3 = array[j].Split('\t');
			string text2 = array3[0].Trim();
			// Rows with an empty key, such as a trailing blank line, are skipped.
			if (string.IsNullOrEmpty(text2))
			{
				continue;
			}
			for (int k = 0; k < list.Count; k++)
			{
				GameLanguage key = list[k];
				// Column k+1 belongs to the k-th parsed language. A row with fewer cells than
				// languages throws here.
				string text3 = (debugMode ? string.Format("[{0}]", text2) : array3[k + 1].Trim());
				// A literal backslash-n in the table becomes a real newline.
				text3 = text3.Replace("\\n", "\n");
				// Add throws on a duplicate key within the table.
				_strings[key].Keys.Add(text2, text3);
			}
		}
		MessagesSystem.Send(null, new LanguageChangedMessage(_language));
	}
}
