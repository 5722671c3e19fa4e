/*
 * Connects the shop to Unity Purchasing. Start registers each paid shop item once, with RemoveAds
 * as non-consumable and every other item as consumable. Buy sends StartBuy, then either sends
 * FailedBuy when there is no product or hands the product to the store. The store later calls
 * ProcessPurchase, which awards the item's reward and sends SuccessBuy, or OnPurchaseFailed, which
 * sends FailedBuy. Every event goes out through MessagesSystem as a PurchasesEventMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

public class Purchases : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Null until OnInitialized runs; until then GetProduct returns null and Buy reports FailedBuy.
	/// </summary>
	private IStoreController _controller;
	private IExtensionProvider _extensions;

	public bool IsInitialzed => _controller != null;

	// Started here, not in Awake: GameApp requires this component and is not set up yet then.
	private void Start()
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		foreach (ShopItemData item in GetPaidItems())
		{
			builder.AddProduct(ProductsMeta.GetProductString(item.Id), GetProductType(item.Id));
		}

		UnityPurchasing.Initialize(this, builder);
	}

	public Product GetProduct(ShopItemId id)
	{
		return _controller?.products.WithID(ProductsMeta.GetProductString(id));
	}

	public void Buy(ShopItemId id)
	{
		// Null when the id is not a paid item, such as an ads reward item; it is still passed on
		// in the events.
		ShopItemData data = GetPaidItems().FirstOrDefault(item => item.Id == id);
		Product product = GetProduct(id);

		// StartBuy is sent even when the attempt fails at once, so listeners see StartBuy followed
		// by FailedBuy.
		MessagesSystem.Send(this, new PurchasesEventMessage(PurchasesEventMessage.EventType.StartBuy, id, data, product, null));

		if (product == null)
		{
			Debug.LogWarningFormat("Purchases: no product for {0}", id);
			MessagesSystem.Send(this, new PurchasesEventMessage(PurchasesEventMessage.EventType.FailedBuy, id, data, null, null));
			return;
		}

		_controller.InitiatePurchase(product);
	}

	// Awards again each owned non-consumable whose reward the user no longer holds.
	public void RestorePurchases()
	{
		if (!IsInitialzed)
		{
			Debug.LogWarning("Purchases: restore before the store is initialized");
			return;
		}

		UserData userData = MonoSingleton<GameApp>.Instance.UserData;
		foreach (ShopItemData item in GetPaidItems())
		{
			Product product = GetProduct(item.Id);
			// Only products that have a receipt and are registered as non-consumable are
			// considered; with GetProductType that is only RemoveAds.
			if (product == null || !product.hasReceipt || product.definition.type != ProductType.NonConsumable)
				continue;

			// An item is skipped when the user already holds more than zero of any resource its
			// reward grants. For example, a RemoveAds value of 1 means nothing is awarded again.
			if (item.Reward.DecompositeRewards<ResourceReward>(r => userData.Get(r.Type) > 0).Any())
				continue;

			Debug.LogFormat("Purchases: restore {0}", item.Id);
			item.Reward.Award();
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("Purchases: initialized");
		_controller = controller;
		_extensions = extensions;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.LogWarningFormat("Purchases: initialize failed: {0}", error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		Product product = e.purchasedProduct;
		ShopItemData data = FindItem(product);
		if (data == null)
		{
			Debug.LogWarningFormat("Purchases: unknown product {0}", product.definition.id);
			// Unknown products are also marked Complete, so the store treats them as finished.
			return PurchaseProcessingResult.Complete;
		}

		// The reward is awarded before Complete is returned.
		RewardResult result = data.Reward.Award();
		MessagesSystem.Send(this, new PurchasesEventMessage(PurchasesEventMessage.EventType.SuccessBuy, data.Id, data, product, result));
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.LogWarningFormat("Purchases: {0} failed: {1}", product.definition.id, failureReason);
		// A failure for a product that matches no paid item is only logged.
		ShopItemData data = FindItem(product);
		if (data != null)
		{
			MessagesSystem.Send(this, new PurchasesEventMessage(PurchasesEventMessage.EventType.FailedBuy, data.Id, data, product, null));
		}
	}

	private ShopItemData FindItem(Product product)
	{
		// The match compares each item's product string with the store's product id.
		return GetPaidItems().FirstOrDefault(item => ProductsMeta.GetProductString(item.Id) == product.definition.id);
	}

	private static ProductType GetProductType(ShopItemId id)
	{
		// RemoveAds content is the only non-consumable kind; all boosters are consumable.
		return ProductsMeta.GetProductContentId(id) == ProductContentId.RemoveAds ? ProductType.NonConsumable : ProductType.Consumable;
	}

	// Every paid shop item once (the same item may be on several pages).
	private static IEnumerable<ShopItemData> GetPaidItems()
	{
		ShopData shopData = ScriptableSingleton<GameSettings>.Instance.ShopData;
		var ids = new HashSet<ShopItemId>();

		foreach (ShopType type in Enum.GetValues(typeof(ShopType)))
		{
			ShopTypeData shop = shopData.GetShop(type);
			if (shop == null)
				continue;

			foreach (ShopItemData item in shop.Items)
			{
				// Ads reward items are left out, and HashSet.Add returns false for an id already
				// yielded.
				if (!item.IsAdsReward && ids.Add(item.Id))
					yield return item;
			}
		}
	}
}
