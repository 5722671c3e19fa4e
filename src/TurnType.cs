/// <summary>
/// Swipe directions passed to the game's Turn.
/// </summary>
public enum TurnType
{
	Up,
	Down,
	Left,
	Right
}
