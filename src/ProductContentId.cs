/// <summary>
/// What a shop item grants; the video, 3 and 10 items of one booster share a value.
/// </summary>
public enum ProductContentId
{
	Undo,
	Upgrade,
	Clear,
	Hammer,
	RemoveAds
}
