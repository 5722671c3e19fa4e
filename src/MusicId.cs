/// <summary>
/// Music track keys; Main is the only value.
/// </summary>
public enum MusicId
{
	Main
}
