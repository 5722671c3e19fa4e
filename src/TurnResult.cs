/*
 * The outcome of one turn: moved tiles with their moves, upgraded tiles and an optional undo
 * snapshot. Merges are the moves flagged MergeAndDestroy, and a turn counts as changed only when
 * at least one tile moved.
 */
using System.Collections.Generic;
using System.Linq;

public class TurnResult
{
	public Dictionary<Tile, MoveInfo> Moved { get; } = new Dictionary<Tile, MoveInfo>();
	public List<Tile> Upgraded { get; } = new List<Tile>();
	/// <summary>
	/// Builds a new list on every access.
	/// </summary>
	public List<MoveInfo> Merged => Moved.Values.Where(move => move.MergeAndDestroy).ToList();
	public bool IsChanged => Moved.Count > 0;
	public int[,] UndoSnapshot { get; set; }
}
