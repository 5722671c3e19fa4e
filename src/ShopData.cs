/*
 * Serialized list of shop pages; GetShop returns the first page with a matching ShopType, or null
 * when none matches.
 */
using System;
using UnityEngine;

[Serializable]
public class ShopData
{
	[SerializeField] private ShopTypeData[] _shops;

	public ShopTypeData GetShop(ShopType type)
	{
		return Array.Find(_shops, shop => shop.ShopType == type);
	}
}
