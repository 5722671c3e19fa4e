/// <summary>
/// Reports one upgrade booster try on a tile and whether it succeeded; values are fixed at
/// construction.
/// </summary>
public class BoosterUpgradeTryMessage
{
	public Game Game { get; private set; }
	public Tile Tile { get; private set; }
	public bool Success { get; private set; }

	public BoosterUpgradeTryMessage(Game game, Tile tile, bool success)
	{
		Game = game;
		Tile = tile;
		Success = success;
	}
}
