using System;
using System.Collections.Generic;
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
	protected readonly List<string> Logs = new List<string>();

	protected SceneTest()
	{
		Directory.CreateDirectory(_folder);
		Directory.SetCurrentDirectory(_folder);
		EngineHost.Reset();
		Application.logMessageReceived += OnLog;
		Scene.Load();
		Scene.Settle();
	}

	public virtual void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		EngineHost.Reset();
		Directory.SetCurrentDirectory(_previous);
		Directory.Delete(_folder, true);
	}

	private void OnLog(string condition, string stackTrace, LogType type)
	{
		Logs.Add(type == LogType.Exception ? "Exception " + condition + stackTrace : condition);
	}

	/// <summary>
	/// No exception was logged while the scene ran.
	/// </summary>
	protected void AssertNoException()
	{
		Assert.DoesNotContain(Logs, l => l.StartsWith("Exception"));
	}

	/// <summary>
	/// Collects the messages of type T sent from now on.
	/// </summary>
	protected static List<T> Listen<T>()
	{
		var list = new List<T>();
		MessagesSystem.AddListener<T>((sender, message) => list.Add(message));
		return list;
	}

	/// <summary>
	/// Quits as the start does at the end of its input, then loads the scene again in the same folder, on the given platform.
	/// </summary>
	protected static void Relaunch(RuntimePlatform platform = RuntimePlatform.Android)
	{
		Application.Quit();
		EngineHost.Reset();
		Application.SetPlatformForTests(platform);
		Scene.Load();
		Scene.Settle();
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
