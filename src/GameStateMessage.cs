/// <summary>
/// Announces the state a game has entered; set once at construction.
/// </summary>
public class GameStateMessage
{
	public Game Game { get; private set; }
	public GameState State { get; private set; }

	public GameStateMessage(Game game, GameState state)
	{
		Game = game;
		State = state;
	}
}
