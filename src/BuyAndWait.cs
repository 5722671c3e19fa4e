/*
 * A coroutine yield that starts a store purchase of one item and keeps waiting until the callback
 * accepts a purchase message for that item; after that it stops listening.
 */
using System;
using UnityEngine;

public class BuyAndWait : CustomYieldInstruction
{
	private readonly ShopItemId _id;
	private readonly Func<PurchasesEventMessage, bool> _callback;
	private bool _done;

	public override bool keepWaiting => !_done;

	public BuyAndWait(ShopItemId id, Func<PurchasesEventMessage, bool> callback)
	{
		_id = id;
		_callback = callback;
		// Listens first: the store may answer from inside Buy.
		MessagesSystem.AddListener<PurchasesEventMessage>(OnPurchasesEvent);
		MonoSingleton<GameApp>.Instance.Purchases.Buy(id);
	}

	private void OnPurchasesEvent(object sender, PurchasesEventMessage msg)
	{
		// Messages for other items, or ones the callback rejects, leave it waiting.
		if (_done || msg.Id != _id || !_callback(msg))
			return;

		_done = true;
		MessagesSystem.RemoveListener<PurchasesEventMessage>(OnPurchasesEvent);
	}
}
