/*
 * Grants the wrapped reward only when its requirement's Check passes, and otherwise returns null.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ReqirementReward", menuName = "Rewards/ReqirementReward")]
public sealed class RequirementReward : RewardBase
{
	[SerializeField]
	private RequirementBase _requirement;

	[SerializeField]
	private RewardBase _reward;

	public RequirementBase Requirement => _requirement;

	public RewardBase Reward => _reward;

	public override RewardResult Award()
	{
		// A CollectionReward parent drops this null, so a failed check adds nothing to its result.
		if (!Requirement.Check())
		{
			return null;
		}
		return Reward.Award();
	}
}
