/*
 * Sent by Purchases at each stage of a purchase. RewardResult is set only for SuccessBuy. Data is
 * null when the id is not a paid item, and Product is null when no store product was found.
 */
using UnityEngine.Purchasing;

public class PurchasesEventMessage
{
	public enum EventType
	{
		StartBuy,
		SuccessBuy,
		FailedBuy
	}

	public EventType Event { get; private set; }
	public ShopItemId Id { get; private set; }
	public ShopItemData Data { get; private set; }
	public Product Product { get; private set; }
	public RewardResult RewardResult { get; private set; }

	public PurchasesEventMessage(EventType eventType, ShopItemId id, ShopItemData data, Product product, RewardResult rewardResult)
	{
		Event = eventType;
		Id = id;
		Data = data;
		Product = product;
		RewardResult = rewardResult;
	}
}
