/*
 * Awards each child reward in list order and bundles their non-null results into one
 * CollectionRewardResult; an empty list yields an empty collection.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "CollectionReward", menuName = "Rewards/CollectionReward")]
public class CollectionReward : RewardBase
{
	[SerializeField]
	private List<RewardBase> _rewards;

	public List<RewardBase> Rewards => _rewards;

	public override RewardResult Award()
	{
		// A child that returns null, such as a RequirementReward whose check fails, is left out.
		List<RewardResult> results = new List<RewardResult>();
		foreach (RewardBase reward in Rewards)
		{
			RewardResult result = reward.Award();
			if (result != null)
			{
				results.Add(result);
			}
		}
		return new CollectionRewardResult(results);
	}
}
