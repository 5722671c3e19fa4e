/*
 * Holds the results of a CollectionReward's children, in the order they were awarded.
 */
using System.Collections.Generic;

public class CollectionRewardResult : RewardResult
{
	public List<RewardResult> Results { get; private set; }

	public CollectionRewardResult(List<RewardResult> results)
	{
		Results = results;
	}
}
