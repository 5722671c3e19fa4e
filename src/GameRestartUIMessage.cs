/// <summary>
/// Announces a restart asked from the game over or settings screen. It carries the finished game's
/// level, top grade, score, background index and tutorial flag, all fixed at construction.
/// </summary>
public class GameRestartUIMessage
{
	public enum PlaceType
	{
		GameOver,
		Settings
	}

	public PlaceType Place { get; private set; }
	public int LastLevel { get; private set; }
	public int LastTopGrade { get; private set; }
	public int LastScores { get; private set; }
	public int BackgroundIndex { get; private set; }
	public bool LastTutorMode { get; private set; }

	public GameRestartUIMessage(PlaceType place, int lastLevel, int lastTopGrade, int lastScores, int backgroundIndex, bool lastTutorMode)
	{
		Place = place;
		LastLevel = lastLevel;
		LastTopGrade = lastTopGrade;
		LastScores = lastScores;
		BackgroundIndex = backgroundIndex;
		LastTutorMode = lastTutorMode;
	}
}
