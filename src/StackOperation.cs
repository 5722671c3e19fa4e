/// <summary>
/// The kind of menu transition, passed to each menu's Enter and Exit.
/// </summary>
public enum StackOperation
{
    Push,
    Pop,
    Change,
}
