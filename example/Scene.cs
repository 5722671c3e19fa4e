using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part that a Unity scene would play: creates the scene's objects, runs frames of 1/60 s,
/// turns text commands into input and prints the screen as text.
/// </summary>
public static class Scene
{
	public const float FrameTime = 1f / 60f;

	public static void Load()
	{
		Create<GameApp>();
		Create<Game>();
		Create<KeyInputController>();
		Create<TouchInputController>();
		Create<MenuManagerUI>();
		Create<GameUI>();
		Create<AmplitudeController>();
		Create<KochavaController>();
		Create<AppsFlyerController>();
		Create<NotificationsControllerMB>();
	}

	private static void Create<T>() where T : Component
	{
		new GameObject(typeof(T).Name).AddComponent<T>();
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count && !EngineHost.QuitRequested; i++)
			EngineHost.Step(FrameTime);
	}

	/// <summary>
	/// Runs frames (at least a second and a half of them) until the game waits for input and no
	/// menu is animating.
	/// </summary>
	public static void Settle()
	{
		Frames(90);
		for (int i = 0; i < 600 && Busy(); i++)
			Frames(1);
	}

	private static bool Busy()
	{
		Game game = Game.Instance;
		var menus = MenuManagerUI.Instance;
		// The question on a board with no move left waits for input too.
		if (game.State != GameState.WaitForTurn && game.State != GameState.End && game.State != GameState.UpgradeBooster && game.State != GameState.HammerBooster && !menus.InStack(MenuType.Deadlock))
			return true;
		return menus.IsBusy || menus.Stack.Any(m => m.IsAnimating) || game.TilesContainer.GetComponentsInChildren<Tile>().Any(t => t.IsMoving);
	}

	/// <summary>
	/// Up, Down, Left, Right, Escape press that key for a frame; "swipe Dir" drags the mouse across
	/// the board; "tap x y" clicks that cell; a public method name of the top menu (of GameUI with
	/// no menu open) presses that button; "button N" clicks the top menu's Nth button (from 0); else a
	/// public method of Game, with whole-number arguments.
	/// </summary>
	public static void Act(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (Enum.TryParse(words[0], out TurnType turn) && words.Length == 1)
		{
			Key((KeyCode) Enum.Parse(typeof(KeyCode), words[0] + "Arrow"));
		}
		else if (words[0] == "Escape")
		{
			Key(KeyCode.Escape);
		}
		else if (words[0] == "swipe" && words.Length == 2 && Enum.TryParse(words[1], true, out turn))
		{
			Vector3 step = turn == TurnType.Up ? new Vector3(0, 1, 0) : turn == TurnType.Down ? new Vector3(0, -1, 0) : turn == TurnType.Left ? new Vector3(-1, 0, 0) : new Vector3(1, 0, 0);
			Vector3 start = Cell(1.5f, 1.5f);
			float offset = GameSettings.Instance.TilesOffset;
			Mouse(true, start);
			Mouse(true, start + step * offset);
			Mouse(true, start + step * (offset * 2));
			Mouse(false, start + step * (offset * 2));
		}
		else if (words[0] == "tap" && words.Length == 3)
		{
			Vector3 cell = Cell(float.Parse(words[1]), float.Parse(words[2]));
			Mouse(true, cell);
			Mouse(false, cell);
		}
		else if (words[0] == "button" && words.Length == 2)
		{
			Button button = MenuManagerUI.Instance.Stack.LastOrDefault()?.GetComponentsInChildren<Button>().ElementAtOrDefault(int.Parse(words[1]));
			if (button != null && button.enabled && button.interactable)
				button.onClick.Invoke();
			Frames(1);
		}
		else if (!Press(words))
		{
			Console.WriteLine("Unknown action: " + line.Trim());
		}
	}

	private static void Key(KeyCode key)
	{
		EngineHost.PressKey(key);
		Frames(1);
	}

	private static void Mouse(bool held, Vector3 position)
	{
		EngineHost.SetMouse(held, position);
		Frames(1);
	}

	private static Vector3 Cell(float x, float y)
	{
		return Game.Instance.TilesContainer.position + new Vector3(x, -y, 0) * GameSettings.Instance.TilesOffset;
	}

	private static bool Press(string[] words)
	{
		object[] args = words.Skip(1).Select(w => (object) int.Parse(w)).ToArray();
		object top = (object) MenuManagerUI.Instance.Stack.LastOrDefault() ?? GameUI.Instance;
		foreach (object target in new[] {top, Game.Instance})
		{
			MethodInfo method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.FirstOrDefault(m => m.Name == words[0] && m.GetParameters().Length == args.Length && m.GetParameters().All(p => p.ParameterType == typeof(int)));
			if (method != null)
			{
				method.Invoke(target, args);
				return true;
			}
		}

		IGameDebug debug = Game.Instance;
		if (words[0] == nameof(IGameDebug.GameWin))
			debug.GameWin();
		else if (words[0] == nameof(IGameDebug.GameOver))
			debug.GameOver();
		else
			return false;
		return true;
	}

	public static string Render()
	{
		Game game = Game.Instance;
		UserData data = GameApp.Instance.UserData;
		var text = new StringBuilder();
		int[,] board = game.Board.GetSnapshot();
		for (int y = 0; y < board.GetLength(1); y++)
		{
			for (int x = 0; x < board.GetLength(0); x++)
				text.Append(board[x, y] > 0 ? board[x, y].ToString().PadLeft(4) : "   .");
			text.AppendLine();
		}

		text.AppendLine($"Score: {game.Scores}  Best: {game.MaxScores}  Level: {game.TilesLevel}  Turns: {game.Turns}  State: {game.State}{(game.TutorialMode ? " (tutorial)" : "")}");
		text.AppendLine($"Boosters: undo {data.Get(Resource.UndoBooster)}, clear {data.Get(Resource.ClearBooster)}, upgrade {data.Get(Resource.UpgradeBooster)}, hammer {data.Get(Resource.HammerBooster)}");
		var menus = MenuManagerUI.Instance.Stack;
		text.AppendLine("Menus: " + (menus.Count == 0 ? "none" : string.Join(" > ", menus.Select(m => m.Type))));
		foreach (Component screen in new Component[] {(Component) menus.LastOrDefault() ?? GameUI.Instance, BubbleHintUI.Instance.IsShown ? BubbleHintUI.Instance : null})
		{
			if (screen == null)
				continue;
			foreach (Text label in screen.GetComponentsInChildren<Text>())
			{
				if (!string.IsNullOrEmpty(label.text))
					text.AppendLine($"  {label.name}: {label.text}");
			}

			Button[] buttons = screen.GetComponentsInChildren<Button>();
			if (buttons.Length > 0)
				text.AppendLine("  buttons: " + string.Join(", ", buttons.Select((b, i) => $"{i} {b.name}{(b.enabled && b.interactable ? "" : " (off)")}")));
		}

		return text.ToString();
	}
}
