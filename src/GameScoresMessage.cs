/// <summary>
/// A game's current scores together with its best scores.
/// </summary>
public class GameScoresMessage
{
	public Game Game { get; private set; }
	public int MaxScores { get; private set; }
	public int Scores { get; private set; }

	public GameScoresMessage(Game game, int maxScores, int scores)
	{
		Game = game;
		MaxScores = maxScores;
		Scores = scores;
	}
}
