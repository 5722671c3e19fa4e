/// <summary>
/// Announces one step of an invite: requested, sent, activated or rewarded.
/// </summary>
public class InviteEventMessage
{
	public enum EventType
	{
		Requested,
		Sent,
		Activated,
		Rewarded
	}

	public EventType Event { get; private set; }

	public InviteEventMessage(EventType eventType)
	{
		Event = eventType;
	}
}
