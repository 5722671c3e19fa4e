/*
 * The saved state of a game in progress: level, score, turns, time played and board grades. Only
 * the members marked JsonProperty go to JSON. Reset clears the board, score, turns and timer but
 * keeps the level.
 */
using System;
using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
public class GameStateData
{
	[JsonProperty("TilesLevel")]
	private int _tilesLevel = 1;

	[JsonProperty("Scores")]
	private int _scores;

	[JsonProperty("Turns")]
	private int _turns;

	[JsonProperty("Timer")]
	private TimeSpan _timer;

	// Indexed [x, y] as Board.GetSnapshot; 0 is an empty cell.
	[JsonProperty("Board")]
	private int[,] _board;

	public int TilesLevel
	{
		get { return _tilesLevel; }
		set { _tilesLevel = value; }
	}

	public int Scores
	{
		get { return _scores; }
		set { _scores = value; }
	}

	public int Turns
	{
		get { return _turns; }
		set { _turns = value; }
	}

	public TimeSpan Timer
	{
		get { return _timer; }
		set { _timer = value; }
	}

	public bool IsBoardEmpty()
	{
		if (_board == null)
			return true;

		foreach (int grade in _board)
		{
			if (grade > 0)
				return false;
		}

		return true;
	}

	public int ReadBoard(int x, int y)
	{
		// A null board, or a cell past the board's size, reads as empty.
		if (_board == null || x >= _board.GetLength(0) || y >= _board.GetLength(1))
			return 0;

		return _board[x, y];
	}

	public void UpdateBoard(int[,] board)
	{
		// Cloned, so later changes to the caller's array do not reach the saved state.
		_board = (int[,]) board.Clone();
	}

	public void Reset()
	{
		_board = null;
		_scores = 0;
		_turns = 0;
		_timer = TimeSpan.Zero;
	}
}
