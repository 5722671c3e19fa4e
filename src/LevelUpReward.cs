/*
 * Raises the open-level resource by Amount, clamped to the configured level count.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "LevelUpReward", menuName = "Rewards/LevelUpReward")]
public class LevelUpReward : ResourceReward
{
	public override Resource Type => Resource.OpenLevel;

	public override RewardResult Award()
	{
		// Example: stored 9, Amount 3 and 10 levels give min(12, 10) = 10, while the result still
		// reports 3, the configured Amount.
		long amount = Math.Min(MonoSingleton<GameApp>.Instance.UserData.Get(Type) + Amount, ScriptableSingleton<GameSettings>.Instance.GetLevelsCount());
		MonoSingleton<GameApp>.Instance.UserData.Set(Type, amount);
		return new ResourceRewardResult(Type, Amount);
	}
}
