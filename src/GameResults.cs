/*
 * Holds the outcome of a finished game, built when the game ends and sent in the end message.
 */
using System;

public class GameResults
{
	public enum State
	{
		Win,
		Lose
	}

	public State Result { get; private set; }
	public TimeSpan PlayTime { get; private set; }
	public int MaxGrade { get; private set; }
	public int TotalScore { get; private set; }
	public int PlayLevel { get; private set; }
	/// <summary>
	/// Set to -1 when the game unlocked no new level.
	/// </summary>
	public int LevelUnlocked { get; private set; }

	public GameResults(State result,  TimeSpan playTime, int maxGrade, int level, int levelUnlocked, int totalScore)
	{
		Result = result;
		PlayTime = playTime;
		MaxGrade = maxGrade;
		PlayLevel = level;
		LevelUnlocked = levelUnlocked;
		TotalScore = totalScore;
	}
}
