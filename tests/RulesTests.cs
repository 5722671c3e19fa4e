using System;
using System.Linq;
using Xunit;

/// <summary>
/// The rules the game's jobs rest on: the board's turn in every direction, the state machine, the
/// saved game state.
/// </summary>
public class RulesTests : SceneTest
{
	/// <summary>
	/// A line is read from the wall the board turns toward; the board is played in tutorial mode so
	/// no new tile lands in it.
	/// </summary>
	[Theory]
	[InlineData("1,0,1,0", "2,0,0,0", 2)]
	[InlineData("0,0,0,3", "3,0,0,0", 0)]
	[InlineData("1,1,1,0", "2,1,0,0", 2)]
	[InlineData("1,1,1,1", "2,2,0,0", 4)]
	[InlineData("2,1,1,0", "2,2,0,0", 2)]
	[InlineData("1,1,2,0", "2,2,0,0", 2)]
	public void TurnCompactsAndMergesEachTileOncePairNearestTheWallFirst(string line, string expected, int scores)
	{
		foreach (TurnType turn in Enum.GetValues(typeof(TurnType)))
		{
			int[] grades = line.Split(',').Select(int.Parse).ToArray();
			var rows = new int[4, 4];
			for (int i = 0; i < 4; i++)
			{
				(int x, int y) = Cell(turn, i);
				rows[y, x] = grades[i];
			}

			Start(rows, true);
			Act(turn.ToString());
			int[,] board = Snapshot;
			Assert.Equal(expected, string.Join(",", Enumerable.Range(0, 4).Select(i => board[Cell(turn, i).x, Cell(turn, i).y])));
			Assert.Equal(scores, Game.Scores);
		}
	}

	private static (int x, int y) Cell(TurnType turn, int fromWall)
	{
		switch (turn)
		{
			case TurnType.Left: return (fromWall, 1);
			case TurnType.Right: return (3 - fromWall, 2);
			case TurnType.Up: return (1, fromWall);
			default: return (2, 3 - fromWall);
		}
	}

	[Fact]
	public void StateMachineRunsOnlyDeclaredTransitionsWhoseGuardPasses()
	{
		bool open = false;
		int executed = 0;
		var changes = new System.Collections.Generic.List<string>();
		var machine = new StateMachine<GameState>();
		machine.In(GameState.Begin).Goto(GameState.WaitForTurn).IfGuard(() => open).Execute(() => executed++);
		machine.In(GameState.WaitForTurn).Goto(GameState.End);
		machine.StateChangeEnd += (from, to) => changes.Add(from + ">" + to + ":" + machine.CurrentStateId);

		Assert.Null(machine.CurrentStateId);
		Assert.NotEqual(StateMachine<GameState>.SwitchStateResult.Done, machine.SwitchState(GameState.WaitForTurn));
		machine.Start(GameState.Begin);
		Assert.NotEqual(StateMachine<GameState>.SwitchStateResult.Done, machine.SwitchState(GameState.WaitForTurn));
		Assert.NotEqual(StateMachine<GameState>.SwitchStateResult.Done, machine.SwitchState(GameState.End));
		open = true;
		Assert.Equal(StateMachine<GameState>.SwitchStateResult.Done, machine.SwitchState(GameState.WaitForTurn));
		Assert.Equal(1, executed);
		Assert.Equal(new[] {"Begin>Begin:Begin", "Begin>WaitForTurn:WaitForTurn"}, changes);
	}

	[Fact]
	public void ResetOfTheSavedGameKeepsItsLevel()
	{
		var state = new GameStateData {TilesLevel = 2, Scores = 5, Turns = 3, Timer = TimeSpan.FromSeconds(4)};
		state.UpdateBoard(new[,] {{1, 0}, {0, 0}});
		state.Reset();
		Assert.True(state.IsBoardEmpty());
		Assert.Equal(new object[] {2, 0, 0, TimeSpan.Zero}, new object[] {state.TilesLevel, state.Scores, state.Turns, state.Timer});
	}
}
