/// <summary>
/// Announces an app-level event: start, pause or like.
/// </summary>
public class GameAppEventMessage
{
	public enum EventType
	{
		AppStart,
		AppPause,
		AppLike
	}

	public EventType Event { get; private set; }

	public GameAppEventMessage(EventType eventType)
	{
		Event = eventType;
	}
}
