/*
 * Holds a fixed grid of tiles for a sliding-and-merging game: reads of cell contents, snapshots of
 * grades, searches, a check for whether any move is left, and turns that slide every line toward
 * one edge. The ForEachCell row scan and the enumerator back most queries. Turn first rearranges
 * the array through FallTile, recording merges in a dictionary. It then walks the array once to
 * move each displaced tile to its cell, and puts each merge survivor back into the cell its
 * partner reached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Board : IBoard, IEnumerable<Tile>
{
    /// <summary>
    /// Indexed as [x, y], with x in 0..Size.x-1 and y in 0..Size.y-1; a null entry is an empty
    /// cell.
    /// </summary>
    private readonly Tile[,] _tiles;
    private readonly Vector2Int _size;

    public Vector2Int Size => _size;

    /// <summary>
    /// Counts only non-null tiles by running the enumerator, so each read scans the whole grid.
    /// </summary>
    public int TilesCount => this.Count();

    public Board(Vector2Int size)
    {
        _size = size;
        _tiles = new Tile[_size.x, _size.y];
    }

    /// <summary>
    /// Empty cells read as 0, so a grade of 0 cannot be told apart from an empty cell in the
    /// snapshot.
    /// </summary>
    public int[,] GetSnapshot()
    {
        int[,] snapshot = new int[_size.x, _size.y];

        ForEachCell((tile, x, y) =>
        {
            snapshot[x, y] = tile != null ? tile.Grade : 0;

            return true;
        });

        return snapshot;
    }

    /// <summary>
    /// No bounds check; coordinates outside the grid make the array access throw
    /// IndexOutOfRangeException.
    /// </summary>
    public Tile GetTileAt(int x, int y)
    {
        return _tiles[x, y];
    }

    public void SetTileAt(int x, int y, Tile tile)
    {
        _tiles[x, y] = tile;
    }

    /// <summary>
    /// Scans in row order and stops at the first cell whose tile compares equal with ==; returns
    /// null when no cell matches.
    /// </summary>
    public Vector2Int? FindTileCoords(Tile tile)
    {
        Vector2Int? result = null;

        ForEachCell((t, x, y) =>
        {
            if (t == tile)
            {
                result = new Vector2Int(x, y);
            }

            // Returning false once a match is stored ends the ForEachCell scan early.
            return !result.HasValue;
        });

        return result;
    }

    public List<Vector2Int> GetEmptyCells()
    {
        var result = new List<Vector2Int>();

        ForEachCell((tile, x, y) =>
        {
            if (tile == null)
                result.Add(new Vector2Int(x, y));

            return true;
        });

        return result;
    }

    /// <summary>
    /// A move exists if any cell is empty or any tile has an equal-grade neighbour directly left,
    /// right, above or below. The scan stops at the first cell that proves either.
    /// </summary>
    public bool CanMakeTurn()
    {
        bool canMakeTurn = false;

        ForEachCell((tile, x, y) =>
        {
            if (tile == null)
            {
                canMakeTurn = true;

                return false;
            }

            // Neighbours outside the grid count as null, so edge tiles compare only with the
            // neighbours that exist.
            var left = x - 1 >= 0 ? GetTileAt(x - 1, y) : null;
            var right = x + 1 < _size.x ? GetTileAt(x + 1, y) : null;
            var up = y - 1 >= 0 ? GetTileAt(x, y - 1) : null;
            var down = y + 1 < _size.y ? GetTileAt(x, y + 1) : null;

            bool hasEqualNeighbour = (up != null && up.Grade == tile.Grade)
                       || (down != null && down.Grade == tile.Grade)
                       || (left != null && left.Grade == tile.Grade)
                       || (right != null && right.Grade == tile.Grade);

            if (hasEqualNeighbour)
            {
                canMakeTurn = true;

                return false;
            }

            return true;
        });

        return canMakeTurn;
    }

    public int GetTopGrade()
    {
        Tile topTile = GetTopGradeTile();

        return topTile != null ? topTile.Grade : 0;
    }

    /// <summary>
    /// Uses strict greater-than, so on ties the first tile in row order wins; an empty board gives
    /// null, which GetTopGrade turns into 0.
    /// </summary>
    public Tile GetTopGradeTile()
    {
        Tile result = null;

        foreach (var tile in this)
        {
            if (result == null || tile.Grade > result.Grade)
                result = tile;
        }

        return result;
    }

    /// <summary>
    /// Each line runs the same three passes toward the turn's edge: compact tiles into the gaps,
    /// merge equal neighbours starting at the edge, then compact again. For example, a column of
    /// grades 2,2,2 turned Up merges cells 0 and 1 into cell 0. Cell 1 is left empty, so it cannot
    /// pair with cell 2, and the third tile then slides into cell 1.
    /// </summary>
    public TurnResult Turn(TurnType turnType)
    {
        TurnResult result = new TurnResult();
        // Maps each tile that moves onto its partner (key) to the partner it merges with (value).
        // A tile that has just merged leaves an empty cell behind, so it cannot take part in a
        // second merge, and Add never sees a duplicate key.
        Dictionary<Tile, Tile> mergeWith = new Dictionary<Tile, Tile>();

        // Create Undo Snapshot
        int[,] undoSnapshot = new int[Size.x, Size.y];

        // Grades are recorded before the switch changes the array, so the snapshot shows the board
        // as it was before the turn.
        ForEachCell((tile, x, y) =>
        {
            undoSnapshot[x, y] = tile != null ? tile.Grade : 0;

            return true;
        });

        switch (turnType)
        {
            case TurnType.Up:

                for (int x = 0; x < _size.x; x++)
                {
                    // Fill gaps.
                    for (int yOuter = 0; yOuter < _size.y; yOuter++)
                    {
                        // Only an empty cell needs filling; the inner loop pulls the nearest tile
                        // further from the edge into it.
                        if (GetTileAt(x, yOuter) != null)
                            continue;

                        for (int yInner = yOuter; yInner < _size.y; yInner++)
                        {
                            if (GetTileAt(x, yInner) == null)
                                continue;

                            FallTile(new Vector2Int(x, yInner), new Vector2Int(x, yOuter));

                            break;
                        }
                    }

                    // Zero -> tile falls on gap.
                    // Next -> merge fallen tile and lowest tile on column.
                    for (int y = 0; y < _size.y - 1; y++)
                    {
                        // First on column.
                        Tile first = GetTileAt(x, y);
                        // Second on column - falling tile.
                        Tile second = GetTileAt(x, y + 1);

                        // FallTile overwrites the first tile's slot, which removes the first tile
                        // from the array. From here on it is reachable only through mergeWith.
                        if (first != null && second != null && first.Grade == second.Grade)
                        {
                            FallTile(new Vector2Int(x, y + 1), new Vector2Int(x, y));

                            // Second gets destroyed, first gets upgraded.
                            mergeWith.Add(second, first);
                        }
                    }

                    // Fill gaps.
                    for (int yOuter = 0; yOuter < _size.y; yOuter++)
                    {
                        if (GetTileAt(x, yOuter) != null)
                            continue;

                        for (int yInner = yOuter; yInner < _size.y; yInner++)
                        {
                            if (GetTileAt(x, yInner) == null)
                                continue;

                            FallTile(new Vector2Int(x, yInner), new Vector2Int(x, yOuter));

                            break;
                        }
                    }
                }
                break;
            // Mirror of Up: compaction goes toward the last row, and merging scans from the last
            // row backward.
            case TurnType.Down:

                for (int x = 0; x < _size.x; x++)
                {
                    // Fill gaps.
                    for (int yOuter = _size.y - 1; yOuter >= 0; yOuter--)
                    {
                        if (GetTileAt(x, yOuter) != null)
                            continue;

                        for (int yInner = yOuter - 1; yInner >= 0; yInner--)
                        {
                            if (GetTileAt(x, yInner) == null)
                                continue;

                            FallTile(new Vector2Int(x, yInner), new Vector2Int(x, yOuter));

                            break;
                        }
                    }

                    // Zero -> tile falls on gap.
                    // Next -> merge fallen tile and lowest tile on column.
                    for (int y = _size.y - 1; y > 0; y--)
                    {
                        // First on column
                        Tile first = GetTileAt(x, y);
                        // Second on column - falling tile.
                        Tile second = GetTileAt(x, y - 1);

                        if (first != null && second != null && first.Grade == second.Grade)
                        {
                            FallTile(new Vector2Int(x, y - 1), new Vector2Int(x, y));

                            // second gets destroyed, first gets upgraded.
                            mergeWith.Add(second, first);
                        }
                    }

                    // Fill gaps.
                    for (int y = _size.y - 1; y >= 0; y--)
                    {
                        if (GetTileAt(x, y) != null)
                            continue;

                        for (int yInner = y - 1; yInner >= 0; yInner--)
                        {
                            if (GetTileAt(x, yInner) == null)
                                continue;

                            FallTile(new Vector2Int(x, yInner), new Vector2Int(x, y));

                            break;
                        }
                    }
                }
                break;
            case TurnType.Left:

                for (int y = 0; y < _size.y; y++)
                {
                    // Fill gaps.
                    for (int xOuter = 0; xOuter < _size.x; xOuter++)
                    {
                        if (GetTileAt(xOuter, y) != null)
                            continue;

                        for (int xInner = xOuter; xInner < _size.x; xInner++)
                        {
                            if (GetTileAt(xInner, y) == null)
                                continue;

                            FallTile(new Vector2Int(xInner, y), new Vector2Int(xOuter, y));

                            break;
                        }
                    }

                    // Zero -> tile falls on gap.
                    // Next -> merge fallen tile and lowest tile on column.
                    for (int x = 0; x < _size.x - 1; x++)
                    {
                        // First on column.
                        Tile first = GetTileAt(x, y);
                        // Second on column - falling tile.
                        Tile second = GetTileAt(x + 1, y);

                        if (first != null && second != null && first.Grade == second.Grade)
                        {
                            FallTile(new Vector2Int(x + 1, y), new Vector2Int(x, y));

                            // Second gets destroyed, first gets upgraded.
                            mergeWith.Add(second, first);
                        }
                    }

                    // Fill gaps.
                    for (int xOuter = 0; xOuter < _size.x; xOuter++)
                    {
                        if (GetTileAt(xOuter, y) != null)
                            continue;

                        for (int xInner = xOuter; xInner < _size.x; xInner++)
                        {
                            if (GetTileAt(xInner, y) == null)
                                continue;

                            FallTile(new Vector2Int(xInner, y), new Vector2Int(xOuter, y));

                            break;
                        }
                    }
                }
                break;
            // Mirror of Left: compaction goes toward the last column, and merging scans from the
            // last column backward.
            case TurnType.Right:

                for (int y = 0; y < _size.y; y++)
                {
                    // Fill gaps.
                    for (int xOuter = _size.x - 1; xOuter >= 0; xOuter--)
                    {
                        if (GetTileAt(xOuter, y) != null)
                            continue;

                        for (int xInner = xOuter - 1; xInner >= 0; xInner--)
                        {
                            if (GetTileAt(xInner, y) == null)
                                continue;

                            FallTile(new Vector2Int(xInner, y), new Vector2Int(xOuter, y));

                            break;
                        }
                    }

                    // Zero -> Tile falls on gap.
                    // Next -> Merge fallen tile and lowest tile on column.
                    for (int x = _size.x - 1; x >= 1; x--)
                    {
                        // First on column
                        Tile first = GetTileAt(x, y);
                        // Second on column - falling tile.
                        Tile second = GetTileAt(x - 1, y);

                        if (first != null && second != null && first.Grade == second.Grade)
                        {
                            FallTile(new Vector2Int(x - 1, y), new Vector2Int(x, y));

                            // Second gets destroyed, first gets upgraded.
                            mergeWith.Add(second, first);
                        }
                    }

                    // Fill gaps.
                    for (int x = _size.x - 1; x >= 0; x--)
                    {
                        if (GetTileAt(x, y) != null)
                            continue;

                        for (int xInner = x - 1; xInner >= 0; xInner--)
                        {
                            if (GetTileAt(xInner, y) == null)
                                continue;

                            FallTile(new Vector2Int(xInner, y), new Vector2Int(x, y));

                            break;
                        }
                    }
                }
                break;
            default:
                // An undefined enum value throws before the array is changed.
                throw new ArgumentOutOfRangeException(nameof(turnType), turnType, null);
        }

        // The array now holds the final layout. Each tile whose Coords differ from its cell is
        // animated there, flagged as merged if it is a key in mergeWith.
        ForEachCell((tile, x, y) =>
        {
            if (tile != null)
            {
                // Move all tiles to coords.
                if (tile.Coords.x != x || tile.Coords.y != y)
                {
                    MoveInfo moveInfo = MoveTile(tile, new Vector2Int(x, y), mergeWith.ContainsKey(tile));

                    result.Moved.Add(tile, moveInfo);

                    if (moveInfo.MergeAndDestroy)
                    {
                        // The survivor is no longer in the array, so this is the only place it
                        // gets moved. SetTileAt then replaces the merged tile in the cell with the
                        // survivor, leaving the survivor on the board.
                        var survivor = mergeWith[tile];
                        MoveInfo blockedMoveInfo = MoveTile(survivor, new Vector2Int(x, y), false);

                        SetTileAt(x, y, survivor);

                        result.Moved.Add(survivor, blockedMoveInfo);
                        result.Upgraded.Add(survivor);
                    }
                }
            }

            return true;
        });
        result.UndoSnapshot = undoSnapshot;

        return result;
    }

    /// <summary>
    /// Overwrites whatever is at the target and clears the source. Callers must keep any
    /// overwritten tile themselves, as the merge pass does with mergeWith.
    /// </summary>
    private void FallTile(Vector2Int from, Vector2Int to)
    {
        _tiles[to.x, to.y] = _tiles[from.x, from.y];
        _tiles[from.x, from.y] = null;
    }

    private MoveInfo MoveTile(Tile tile, Vector2Int to, bool merged)
    {
        // Movement speed comes from the shared GameSettings asset; the direction the tile reports
        // is stored in the returned MoveInfo.
        Direction direction = tile.MoveTo(to.x, to.y, ScriptableSingleton<GameSettings>.Instance.TilesMoveSpeed, merged);

        return MoveInfo.Move(tile, direction, to, merged);
    }

    /// <summary>
    /// Visits cells row by row (y outer, x inner), passing null for empty cells. The whole walk
    /// stops as soon as the callback returns false.
    /// </summary>
    public void ForEachCell(Func<Tile, int, int, bool> action)
    {
        for (int y = 0; y < _size.y; y++)
        {
            for (int x = 0; x < _size.x; x++)
            {
                if (!action(GetTileAt(x, y), x, y))
                    return;
            }
        }
    }

    /// <summary>
    /// Yields tiles lazily in the same row order as ForEachCell, skipping empty cells. The array is
    /// read live, so changes made during enumeration are visible.
    /// </summary>
    public IEnumerator<Tile> GetEnumerator()
    {
        for (int y = 0; y < _size.y; y++)
        {
            for (int x = 0; x < _size.x; x++)
            {
                Tile tile = _tiles[x, y];

                if (tile != null)
                    yield return tile;
            }
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
