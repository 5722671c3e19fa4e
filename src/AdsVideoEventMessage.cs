/// <summary>
/// Carries one ads video event and the reward it concerns; both are fixed at construction.
/// </summary>
public class AdsVideoEventMessage
{
	public enum EventType
	{
		Opening,
		Started,
		Rewarded,
		LeavingApp
	}

	public EventType Event { get; private set; }
	public RewardBase Reward { get; private set; }

	public AdsVideoEventMessage(EventType eventType, RewardBase reward)
	{
		Event = eventType;
		Reward = reward;
	}
}
