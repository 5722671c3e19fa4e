/// <summary>
/// Four directions plus Unknown, which comes first and so is the default value.
/// </summary>
public enum Direction
{
	Unknown,
	Left,
	Right,
	Up,
	Down
}
