/// <summary>
/// Input gesture kinds: a touch or a moving drag.
/// </summary>
public enum GestureType
{
	Touch,
	Move
}
