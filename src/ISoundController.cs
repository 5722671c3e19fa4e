/// <summary>
/// Anything that can play a sound effect chosen by its SoundId.
/// </summary>
public interface ISoundController
{
	void Play(SoundId id);
}
