/*
 * Serialized shop page holding its type and its items; one item id may appear on several pages.
 */
using System;
using UnityEngine;

[Serializable]
public class ShopTypeData
{
	[SerializeField] private ShopType _shopType;
	[SerializeField] private ShopItemData[] _items;

	public ShopType ShopType => _shopType;
	public ShopItemData[] Items => _items;
}
