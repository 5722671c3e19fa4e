/*
 * A persistent singleton with two AudioSources, one for one-shot effects and one that loops music.
 * Play does nothing while sounds are off and otherwise plays the configured clip. Music follows
 * the MusicEnabled setting, which is applied in Start, on a user data load and on a MusicEnabled
 * change. UpdateMusic plays the first configured track.
 */
using UnityEngine;

public class SoundController : MonoSingleton<SoundController>, ISoundController
{
	private AudioSource _effects;
	private AudioSource _music;
	/// <summary>
	/// The music state last applied; it stays false when no tracks exist, so a later enable tries
	/// again.
	/// </summary>
	private bool _musicPlaying;

	// User data is not read here: GameApp creates this during its own Awake, before the data
	// loads.
	protected override void OnSingletonInit()
	{
		DontDestroyOnLoad(gameObject);

		_effects = gameObject.AddComponent<AudioSource>();
		_music = gameObject.AddComponent<AudioSource>();
		_music.loop = true;

		MessagesSystem.AddListener<UserDataPropertyChanged>(OnUserDataPropertyChanged);
		MessagesSystem.AddListener<UserDataLoadMessage>(OnUserDataLoad);
	}

	protected override void OnSingletonDestroy()
	{
		MessagesSystem.RemoveListener<UserDataPropertyChanged>(OnUserDataPropertyChanged);
		MessagesSystem.RemoveListener<UserDataLoadMessage>(OnUserDataLoad);
	}

	private void Start()
	{
		UpdateMusic(MonoSingleton<GameApp>.Instance.UserData.MusicEnabled);
	}

	public void Play(SoundId id)
	{
		if (!MonoSingleton<GameApp>.Instance.UserData.SoundsEnabled)
			return;

		AudioClip clip = ScriptableSingleton<GameSettings>.Instance.GetSound(id);
		if (clip != null)
		{
			_effects.PlayOneShot(clip);
		}
	}

	private void OnUserDataPropertyChanged(object sender, UserDataPropertyChanged msg)
	{
		// Only a change to the MusicEnabled property matters; other changes are ignored.
		if (msg.Name == nameof(msg.Data.MusicEnabled))
		{
			UpdateMusic(msg.Data.MusicEnabled);
		}
	}

	private void OnUserDataLoad(object sender, UserDataLoadMessage msg)
	{
		UpdateMusic(msg.Data.MusicEnabled);
	}

	private void UpdateMusic(bool enabled)
	{
		// A repeated value does nothing. For example, a data load and Start both passing true
		// start the music once.
		if (enabled == _musicPlaying)
			return;

		_musicPlaying = enabled;

		if (!enabled)
		{
			_music.Stop();
			return;
		}

		MusicData[] tracks = ScriptableSingleton<GameSettings>.Instance.Music;
		if (tracks == null || tracks.Length == 0)
		{
			// Reset so that the next enable tries again.
			_musicPlaying = false;
			return;
		}

		_music.clip = tracks[0].Clip;
		_music.volume = tracks[0].Volume;
		_music.Play();
	}
}
