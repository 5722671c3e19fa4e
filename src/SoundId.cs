/// <summary>
/// Sound effect keys passed to Play and listed for each tile grade as merge sounds.
/// </summary>
public enum SoundId
{
	TileWithChain,
	TilesUnlock,
	TileMove_03,
	TileMove_05,
	Merge_01,
	Merge_02,
	Merge_03
}
