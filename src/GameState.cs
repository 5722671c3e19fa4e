/// <summary>
/// The phases of a game, from Begin through turns and booster modes to End.
/// </summary>
public enum GameState
{
	Begin,
	WaitForTurn,
	TurnMove,
	CheckTurnResult,
	UndoBooster,
	ClearBooster,
	UpgradeBooster,
	HammerBooster,
	End
}
