/*
 * Saves and loads UserData as indented, unencrypted JSON in a file, passing the text through
 * EmptyDataProtector. Deserialize returns null when the file is missing, empty or not readable as
 * UserData.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;

public class UserDataJsonFileSerializer : IUserDataSerializer
{
	private JsonSerializerSettings _settings;

	private IDataProtector _protector;

	/// <summary>
	/// A relative path, so File resolves it against the process's current working directory.
	/// </summary>
	private readonly string _path = "_userdata.json";

	public UserDataJsonFileSerializer()
	{
		_settings = new JsonSerializerSettings();
		_protector = new EmptyDataProtector();
		_settings.Formatting = Formatting.Indented;
		// JSON members without a matching UserData member are ignored rather than treated as
		// errors.
		_settings.MissingMemberHandling = MissingMemberHandling.Ignore;
		// The handler only logs and does not mark the error handled, so Json.NET still throws, and
		// the catch below logs it again and returns null.
		_settings.Error += delegate(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
		{
			Debug.LogException(args.ErrorContext.Error);
		};
	}

	public UserData Deserialize()
	{
		UserData userData = null;
		string text = null;
		if (File.Exists(_path))
		{
			text = _protector.Unprotect(File.ReadAllText(_path));
		}
		if (!string.IsNullOrEmpty(text))
		{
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
		// Each save overwrites the whole file.
		File.WriteAllText(_path, _protector.Protect(input));
	}
}
