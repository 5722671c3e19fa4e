/// <summary>
/// Reports a booster of a game being used, or taken back when IsCancel is true; values are fixed at
/// construction.
/// </summary>
public class BoosterUsedMessage
{
	public Game Game { get; private set; }
	public Resource Booster { get; private set; }
	public bool IsCancel { get; private set; }

	public BoosterUsedMessage(Game game, Resource booster, bool isCancel)
	{
		Game = game;
		Booster = booster;
		IsCancel = isCancel;
	}
}
