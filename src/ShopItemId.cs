/// <summary>
/// Shop items: a video, a 3 and a 10 item for each booster, plus ad removal.
/// </summary>
public enum ShopItemId
{
	UndoVideo,
	Undo3,
	Undo10,
	UpgradeVideo,
	Upgrade3,
	Upgrade10,
	ClearVideo,
	Clear3,
	Clear10,
	HammerVideo,
	Hammer3,
	Hammer10,
	RemoveAds
}
