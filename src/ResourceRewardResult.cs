/// <summary>
/// Records which resource a reward changed and the amount it reported.
/// </summary>
public class ResourceRewardResult : RewardResult
{
	public virtual Resource Type { get; private set; }

	public int Amount { get; private set; }

	public ResourceRewardResult(Resource type, int amount)
	{
		Type = type;
		Amount = amount;
	}
}
