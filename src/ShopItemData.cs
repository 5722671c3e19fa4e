/*
 * Holds one shop item's settings, which are filled in by serialization, and exposes each one only
 * through a read-only getter.
 */
using System;
using UnityEngine;

[Serializable]
public class ShopItemData
{
	[SerializeField] private ShopItemId _id;
	[LocalizationKey]
	[SerializeField] private string _title;
	[SerializeField] private RewardBase _reward;
	// Only on rewarded video items.
	[SerializeField] private Cooldown _cooldown;
	[SerializeField] private bool _isAdsReward;
	// Shown when the store has no product.
	[SerializeField] private float _offlinePrice;

	public ShopItemId Id => _id;
	/// <summary>
	/// The title is the localization key marked on its field, not the text that is shown.
	/// </summary>
	public string Title => _title;
	public RewardBase Reward => _reward;
	public Cooldown Cooldown => _cooldown;
	public bool IsAdsReward => _isAdsReward;
	public float OfflinePrice => _offlinePrice;
}
