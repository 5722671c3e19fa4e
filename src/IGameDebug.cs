/// <summary>
/// Debug hooks that end the current game as lost or as won.
/// </summary>
public interface IGameDebug
{
	void GameOver();
	void GameWin();
}
