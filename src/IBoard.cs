/*
 * A read-only view of a board: its size, tile count, the tile at a cell, a grade snapshot and the
 * top grade.
 */
using UnityEngine;

public interface IBoard
{
	Vector2Int Size { get; }
	int TilesCount { get; }
	Tile GetTileAt(int x, int y);
	int[,] GetSnapshot();
	int GetTopGrade();
}
