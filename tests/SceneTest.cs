using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the scene as the start does, in a folder of its own (PlayerPrefs.json lives in
/// the current folder), and resets the engine after.
/// </summary>
public abstract class SceneTest : IDisposable
{
	private readonly string _folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	private readonly string _previous = Directory.GetCurrentDirectory();

	protected SceneTest()
	{
		Directory.CreateDirectory(_folder);
		Directory.SetCurrentDirectory(_folder);
		EngineHost.Reset();
		Scene.Load();
		Scene.Settle();
	}

	public virtual void Dispose()
	{
		EngineHost.Reset();
		Directory.SetCurrentDirectory(_previous);
		Directory.Delete(_folder, true);
	}

	protected static Game Game => Game.Instance;

	protected static UserData Data => GameApp.Instance.UserData;

	protected static void Act(string action)
	{
		Scene.Act(action);
		Scene.Settle();
	}

	/// <summary>
	/// Starts a game on the given board, written as rows (board[row, column]).
	/// </summary>
	protected static void Start(int[,] rows, bool tutorial = false, int level = 1)
	{
		Game.Restart(level, rows, tutorial);
		Scene.Settle();
	}

	protected static int[,] Snapshot => Game.Board.GetSnapshot();

	protected static int[] Grades => Snapshot.Cast<int>().Where(g => g > 0).OrderBy(g => g).ToArray();
}
