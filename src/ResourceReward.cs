/*
 * Adds a fixed amount of one resource to the player's data and reports the type and amount
 * granted.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ResourceReward", menuName = "Rewards/ResourceReward")]
public class ResourceReward : RewardBase
{
	[SerializeField]
	private Resource _type;

	[SerializeField]
	private int _amount;

	public virtual Resource Type => _type;

	/// <summary>
	/// Type and Amount are virtual; LevelUpReward overrides Type.
	/// </summary>
	public virtual int Amount => _amount;

	public override RewardResult Award()
	{
		MonoSingleton<GameApp>.Instance.UserData.Add(_type, Amount);
		return new ResourceRewardResult(Type, Amount);
	}
}
