/*
 * Stores UserData as compact JSON in PlayerPrefs, obscured by SimpleDataProtector, together with
 * the app version that wrote it. Serialize writes both keys and flushes them. Deserialize returns
 * null when nothing usable is stored.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;

public class UserDataJsonPrefsSerializer : IUserDataSerializer
{
	private const string UserDataVersionKey = "UserDataVersion";

	private const string UserDataKey = "UserData";

	private JsonSerializerSettings _settings;

	private IDataProtector _protector;

	public UserDataJsonPrefsSerializer()
	{
		_settings = new JsonSerializerSettings();
		_protector = new SimpleDataProtector();
		_settings.Formatting = Formatting.None;
		_settings.MissingMemberHandling = MissingMemberHandling.Ignore;
		// The handler logs without marking the error handled, so the exception still reaches the
		// catch and the result is null.
		_settings.Error += delegate(object sender, ErrorEventArgs args)
		{
			Debug.LogException(args.ErrorContext.Error);
		};
	}

	public UserData Deserialize()
	{
		UserData userData = null;
		// A missing key reads as "", which decodes to "", so null is returned.
		string saved = PlayerPrefs.GetString(UserDataKey);
		// Corrupt saved text makes Unprotect log and return null, which also ends with null here.
		string text = _protector.Unprotect(saved);
		if (!string.IsNullOrEmpty(text))
		{
			// The stored version is only logged; it does not change how the data is parsed.
			if (PlayerPrefs.HasKey(UserDataVersionKey))
			{
				string version = PlayerPrefs.GetString(UserDataVersionKey);
				Debug.LogFormat("Deserializing Data Version [{0}]", version);
			}
			try
			{
				userData = JsonConvert.DeserializeObject<UserData>(text, _settings);
			}
			catch (Exception exception)
			{
				Debug.LogException(exception);
				userData = null;
			}
		}
		return userData;
	}

	public void Serialize(UserData userData)
	{
		string input = JsonConvert.SerializeObject(userData, _settings);
		PlayerPrefs.SetString(UserDataKey, _protector.Protect(input));
		PlayerPrefs.SetString(UserDataVersionKey, Application.version);
		// Save flushes to disk right away instead of waiting for the app to quit.
		PlayerPrefs.Save();
	}
}
