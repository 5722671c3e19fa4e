/// <summary>
/// Carries the Game whose board changed; the reference is set once at construction.
/// </summary>
public class BoardChangedMessage
{
	public Game Game { get; private set; }

	public BoardChangedMessage(Game game)
	{
		Game = game;
	}
}
