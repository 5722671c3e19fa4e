/*
 * Maps shop item ids to store product strings and to the content they grant. GetProductContentId
 * throws ArgumentOutOfRangeException for an unlisted value. GetProductString throws
 * KeyNotFoundException for an id missing from the table.
 */
using System;
using System.Collections.Generic;

public static class ProductsMeta
{
	/// <summary>
	/// Each item id has its own product string. Purchases uses these strings to register products
	/// with the store and to match purchased products back to items.
	/// </summary>
	private static readonly Dictionary<ShopItemId, string> _productStrings = new Dictionary<ShopItemId, string>
	{
		{ShopItemId.UndoVideo, "com.example.game2048.undo_video"},
		{ShopItemId.Undo3, "com.example.game2048.undo_3"},
		{ShopItemId.Undo10, "com.example.game2048.undo_10"},
		{ShopItemId.UpgradeVideo, "com.example.game2048.upgrade_video"},
		{ShopItemId.Upgrade3, "com.example.game2048.upgrade_3"},
		{ShopItemId.Upgrade10, "com.example.game2048.upgrade_10"},
		{ShopItemId.ClearVideo, "com.example.game2048.clear_video"},
		{ShopItemId.Clear3, "com.example.game2048.clear_3"},
		{ShopItemId.Clear10, "com.example.game2048.clear_10"},
		{ShopItemId.HammerVideo, "com.example.game2048.hammer_video"},
		{ShopItemId.Hammer3, "com.example.game2048.hammer_3"},
		{ShopItemId.Hammer10, "com.example.game2048.hammer_10"},
		{ShopItemId.RemoveAds, "com.example.game2048.remove_ads"},
	};

	/// <summary>
	/// The three items of a booster map to one value; for example, Hammer3 gives Hammer.
	/// </summary>
	public static ProductContentId GetProductContentId(ShopItemId id)
	{
		switch (id)
		{
			case ShopItemId.UndoVideo:
			case ShopItemId.Undo3:
			case ShopItemId.Undo10:
				return ProductContentId.Undo;
			case ShopItemId.UpgradeVideo:
			case ShopItemId.Upgrade3:
			case ShopItemId.Upgrade10:
				return ProductContentId.Upgrade;
			case ShopItemId.ClearVideo:
			case ShopItemId.Clear3:
			case ShopItemId.Clear10:
				return ProductContentId.Clear;
			case ShopItemId.HammerVideo:
			case ShopItemId.Hammer3:
			case ShopItemId.Hammer10:
				return ProductContentId.Hammer;
			case ShopItemId.RemoveAds:
				return ProductContentId.RemoveAds;
			default:
				throw new ArgumentOutOfRangeException(nameof(id), id, null);
		}
	}

	public static string GetProductString(ShopItemId id)
	{
		return _productStrings[id];
	}
}
