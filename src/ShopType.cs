/// <summary>
/// Booster shop pages; Purchases walks every value and skips any without data.
/// </summary>
public enum ShopType
{
	UndoShop,
	UpgrdeShop,
	ClearShop,
	HummerShop
}
