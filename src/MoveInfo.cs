/*
 * Describes one tile's step in a move: the tile, its direction, its target cell and whether it
 * merges and is then destroyed.
 */
using UnityEngine;

public struct MoveInfo
{
	public Tile Tile { get; private set; }
	public Direction Dir { get; private set; }
	public Vector2Int To { get; private set; }
	public bool MergeAndDestroy { get; private set; }

	public static MoveInfo Move(Tile tile, Direction dir, Vector2Int to, bool merged)
	{
		return new MoveInfo {Tile = tile, Dir = dir, To = to, MergeAndDestroy = merged};
	}
}
