/*
 * Base for reward assets; Award applies the reward and returns what was granted, and may return
 * null.
 */
using UnityEngine;

public abstract class RewardBase : ScriptableObject
{
	public abstract RewardResult Award();
}
