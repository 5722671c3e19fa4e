/// <summary>
/// Announces the end of a game with its results; both are set once at construction.
/// </summary>
public class GameEndMessage
{
	public Game Game { get; private set; }
	public GameResults Result { get; private set; }

	public GameEndMessage(Game game, GameResults result)
	{
		Game = game;
		Result = result;
	}
}
