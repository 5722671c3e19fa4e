/// <summary>
/// Keys for per-user values read through UserData.Get, such as booster counts and the highest open
/// level.
/// </summary>
public enum Resource
{
	UndoBooster,
	ClearBooster,
	UpgradeBooster,
	HammerBooster,
	RemoveAds,
	TopScore,
	OpenLevel,
	VideoRewardsCounter,
	InviterRewardCounter,
	UndoVideoCooldown,
	UpgradeVideoCooldown,
	ClearVideoCooldown,
	HammerVideoCooldown
}
