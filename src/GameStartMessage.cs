/// <summary>
/// Announces a game start, flagged as the first ever, as a restart, or both.
/// </summary>
public class GameStartMessage
{
	public Game Game { get; private set; }
	public bool FirstTime { get; private set; }
	public bool Restart { get; private set; }

	public GameStartMessage(Game game, bool firstTime, bool restart)
	{
		Game = game;
		FirstTime = firstTime;
		Restart = restart;
	}
}
