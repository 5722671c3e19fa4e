/// <summary>
/// Announces a restart of the given game; the reference is set once at construction.
/// </summary>
public class GameRestartMessage
{
	public Game Game { get; private set; }

	public GameRestartMessage(Game game)
	{
		Game = game;
	}
}
