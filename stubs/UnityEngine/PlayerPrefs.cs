// Stand-in for UnityEngine's PlayerPrefs (engine not available here): kept in PlayerPrefs.json under persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private const string FileName = "PlayerPrefs.json";

		private static Dictionary<string, object> _prefs;

		private static string FilePath => Path.Combine(Application.persistentDataPath, FileName);

		private static Dictionary<string, object> Prefs
		{
			get
			{
				if (_prefs == null)
				{
					_prefs = Load();
				}
				return _prefs;
			}
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Prefs.TryGetValue(key, out var value) && value is string s ? s : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Prefs[key] = value;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Prefs.TryGetValue(key, out var value) && (value is long || value is int) ? Convert.ToInt32(value) : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Prefs[key] = value;
		}

		public static bool HasKey(string key) => Prefs.ContainsKey(key);

		public static void DeleteKey(string key) => Prefs.Remove(key);

		public static void DeleteAll() => Prefs.Clear();

		/// <summary>
		/// Changes reach the file only through this call, while Unity also writes PlayerPrefs to
		/// disk when the application quits.
		/// </summary>
		public static void Save()
		{
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
		}

		internal static void ResetState()
		{
			_prefs = null;
		}

		private static Dictionary<string, object> Load()
		{
			if (File.Exists(FilePath))
			{
				try
				{
					return JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, object>();
				}
				catch (JsonException exception)
				{
					Debug.LogException(exception);
				}
			}
			return new Dictionary<string, object>();
		}
	}
}
