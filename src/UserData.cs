/*
 * Holds the player's saved data (resource counts, best grade per level, game state and settings)
 * in private fields that Json.NET reads and writes, and exposes public members that change them.
 * Each setter and Set announce the change through MessagesSystem.Send. Resource changes go out as
 * ResourceChangedMessage, and setting changes go out as UserDataPropertyChanged carrying the
 * property name and this object. Top grades are stored without any message.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

// Only the [JsonProperty] fields are serialized, so loading never runs the setters that send
// messages.
[JsonObject(MemberSerialization.OptIn)]
public class UserData
{
	/// <summary>
	/// A resource with no entry reads as 0 through Get, except OpenLevel, which reads as 1.
	/// </summary>
	[JsonProperty("Resources")]
	private Dictionary<Resource, long> _resources = new Dictionary<Resource, long>();

	/// <summary>
	/// Maps a level number to its best grade; SetLevelTopGrade only ever raises an entry.
	/// </summary>
	[JsonProperty("LevelTopGrades")]
	private Dictionary<int, int> _levelTopGrades = new Dictionary<int, int>();

	[JsonProperty("GameState")]
	private GameStateData _gameStateData = new GameStateData();

	/// <summary>
	/// StringEnumConverter writes the enum member's name rather than its number.
	/// </summary>
	[JsonProperty("GradesStyle"), JsonConverter(typeof(StringEnumConverter))]
	private GradeStyleType _gradesStyle = GradeStyleType.Numbers;

	[JsonProperty("Language"), JsonConverter(typeof(StringEnumConverter))]
	private GameLanguage _language = GameLanguage.English;

	[JsonProperty("SoundsEnabled")]
	private bool _soundsEnabled = true;

	[JsonProperty("MusicEnabled")]
	private bool _musicEnabled = true;

	[JsonProperty("NotificationsActive")]
	private bool _notificationsActive = true;

	[JsonProperty("RateUsDisabled")]
	private bool _rateUsDisabled;

	[JsonProperty("RateUsShown")]
	private DateTime _rateUsShown;

	/// <summary>
	/// Recreates the state if loading left the field null, for example when the saved JSON holds
	/// "GameState": null.
	/// </summary>
	public GameStateData GameStateData => _gameStateData ?? (_gameStateData = new GameStateData());

	public GradeStyleType GradesStyle
	{
		get { return _gradesStyle; }
		set { _gradesStyle = value; OnPropertyChanged(nameof(GradesStyle)); }
	}

	public GameLanguage Language
	{
		get { return _language; }
		set { _language = value; OnPropertyChanged(nameof(Language)); }
	}

	public bool SoundsEnabled
	{
		get { return _soundsEnabled; }
		set { _soundsEnabled = value; OnPropertyChanged(nameof(SoundsEnabled)); }
	}

	public bool MusicEnabled
	{
		get { return _musicEnabled; }
		set { _musicEnabled = value; OnPropertyChanged(nameof(MusicEnabled)); }
	}

	public bool NotificationsActive
	{
		get { return _notificationsActive; }
		set { _notificationsActive = value; OnPropertyChanged(nameof(NotificationsActive)); }
	}

	public bool RateUsDisabled
	{
		get { return _rateUsDisabled; }
		set { _rateUsDisabled = value; OnPropertyChanged(nameof(RateUsDisabled)); }
	}

	public DateTime RateUsShown
	{
		get { return _rateUsShown; }
		set { _rateUsShown = value; OnPropertyChanged(nameof(RateUsShown)); }
	}

	public long Get(Resource resource)
	{
		if (_resources.TryGetValue(resource, out long value))
			return value;

		// The first level is open from the start.
		return resource == Resource.OpenLevel ? 1 : 0;
	}

	public void Set(Resource resource, long value)
	{
		_resources[resource] = value;
		// The message is sent on every call, even when the value is unchanged.
		MessagesSystem.Send(this, new ResourceChangedMessage(resource, value));
	}

	public void Add(Resource resource, int amount)
	{
		// A stored 5 plus amount 3 calls Set with 8, which sends one message; a negative amount
		// lowers the count.
		Set(resource, Get(resource) + amount);
	}

	public int GetLevelTopGrade(int level)
	{
		return _levelTopGrades.TryGetValue(level, out int grade) ? grade : 0;
	}

	public bool SetLevelTopGrade(int level, int grade)
	{
		// A grade equal to or below the stored one is rejected with false; a level with no entry
		// counts as 0, so a grade of 0 or below is never stored.
		if (grade <= GetLevelTopGrade(level))
			return false;

		_levelTopGrades[level] = grade;
		return true;
	}

	/// <summary>
	/// Called by every setter after the field is written, even when the new value equals the old
	/// one.
	/// </summary>
	private void OnPropertyChanged(string name)
	{
		MessagesSystem.Send(this, new UserDataPropertyChanged(name, this));
	}
}
