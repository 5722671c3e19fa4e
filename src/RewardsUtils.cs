/*
 * Flattens reward and result trees built from CollectionReward and CollectionRewardResult into
 * lists of one type. Each public method creates the list and hands it to a recursive helper. The
 * helper walks collections depth-first in list order and adds leaf items that match the type and
 * the optional predicate. Example: Collection[A, Collection[B, C]] yields [A, B, C].
 */
using System;
using System.Collections.Generic;

public static class RewardsUtils
{
	public static List<TRewardResult> DecompositeResults<TRewardResult>(RewardResult result, Func<TRewardResult, bool> predicateCallback = null) where TRewardResult : RewardResult
	{
		List<TRewardResult> list = new List<TRewardResult>();
		_InternalDecompositeResults(result, list, predicateCallback);
		return list;
	}

	public static List<TReward> DecompositeRewards<TReward>(this RewardBase reward, Func<TReward, bool> predicateCallback = null) where TReward : RewardBase
	{
		List<TReward> list = new List<TReward>();
		_InternalDecompositeRewards(reward, list, predicateCallback);
		return list;
	}

	private static void _InternalDecompositeRewards<TReward>(RewardBase reward, List<TReward> listRewards, Func<TReward, bool> predicateCallback) where TReward : RewardBase
	{
		// Null entries are skipped, including null children inside a collection.
		if (reward == null)
		{
			return;
		}
		// Collections are checked first, so a CollectionReward itself is never added even when
		// TReward matches it.
		if (reward is CollectionReward)
		{
			((CollectionReward)reward).Rewards.ForEach(delegate(RewardBase r)
			{
				_InternalDecompositeRewards(r, listRewards, predicateCallback);
			});
		}
		else if (reward is TReward && (predicateCallback == null || predicateCallback(reward as TReward)))
		{
			listRewards.Add(reward as TReward);
		}
	}

	private static void _InternalDecompositeResults<TRewardResult>(RewardResult result, List<TRewardResult> listResults, Func<TRewardResult, bool> predicateCallback) where TRewardResult : RewardResult
	{
		if (result == null)
		{
			return;
		}
		// Likewise, collection results are always unpacked and never returned themselves.
		if (result is CollectionRewardResult)
		{
			((CollectionRewardResult)result).Results.ForEach(delegate(RewardResult r)
			{
				_InternalDecompositeResults(r, listResults, predicateCallback);
			});
		}
		else if (result is TRewardResult && (predicateCallback == null || predicateCallback(result as TRewardResult)))
		{
			listResults.Add(result as TRewardResult);
		}
	}
}
