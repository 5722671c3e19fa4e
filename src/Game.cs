/*
 * Runs one game session as a state machine. Begin builds the board. WaitForTurn waits for a move
 * submitted through Turn. TurnMove plays the move and scores the upgrades. CheckTurnResult spawns
 * a tile and decides win, loss or continue, and End reports the results. Each state change stops
 * the running state coroutine and starts the one for the new state. The undo, clear, upgrade and
 * hammer boosters are entered from WaitForTurn and return to it. Outside tutorial mode, the board,
 * score, turns and timer are mirrored into saved state data, which Begin uses to resume a game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Game : MonoSingleton<Game>, IGameDebug
{
	/// <summary>
	/// Cap on stored undo snapshots; once a push makes the stack longer than this, the oldest entry
	/// is dropped.
	/// </summary>
	private const int UNDO_STEPS = 100;

	[SerializeField] private Transform _tilesContainer;

	private GameResults.State _resultState;
	/// <summary>
	/// Board grids pushed after each changing move, newest last; the undo booster restores and
	/// removes the last one.
	/// </summary>
	private List<int[,]> _undoStack = new List<int[,]>();
	private Board _board;
	/// <summary>
	/// Highest grade seen this session; CheckTopGrade sends TopGradeMessage only when the board
	/// exceeds it.
	/// </summary>
	private int _prevTopGrade;
	/// <summary>
	/// Grade of the single starting tile asked for by Restart(tilesLevel, maxGrade); -1 means the
	/// default start, and Begin resets it to -1 after use.
	/// </summary>
	private int _maxGrade = -1;
	/// <summary>
	/// Latest result from Turn; WaitForTurnCoroutine polls it, and TurnMove and CheckTurnResult
	/// read it afterwards.
	/// </summary>
	private TurnResult _turnResult;
	/// <summary>
	/// Coroutine of the current state, stopped on every state change so old state logic does not
	/// keep running.
	/// </summary>
	private Coroutine _stateCoroutine;
	private StateMachine<GameState> _stateMachine;
	private IDeadlockResolver _deadlockResolver;
	private bool _gameOverDebug;
	private bool _gameWinDebug;
	private Tile _selectedTile;
	private bool _cancelUpgrade;
	private bool _cancelHammer;
	/// <summary>
	/// Booster callbacks, invoked with the negated cancel flag when the booster ends.
	/// </summary>
	private Action<bool> _resultUpgrade;
	private Action<bool> _resultHammer;

	/// <summary>
	/// Grid from the tutorial Restart overload, indexed [y, x]; Begin clears it so it applies to
	/// one start only.
	/// </summary>
	private int[,] _beginBoard;
	/// <summary>
	/// One-shot flags that Begin forwards in GameStartMessage and then clears.
	/// </summary>
	private bool _firstStartFlag;
	private bool _restartFlag;
	
	/// <summary>
	/// Reports Begin until the state machine has a current state.
	/// </summary>
	public GameState State => _stateMachine.CurrentStateId ?? GameState.Begin;
	public Transform TilesContainer => _tilesContainer;
	public IBoard Board => _board;

	public int MaxScores
	{
		// Top score is kept in the app's user data rather than in this object.
		get { return (int) MonoSingleton<GameApp>.Instance.UserData.Get(Resource.TopScore); }
		private set { MonoSingleton<GameApp>.Instance.UserData.Set(Resource.TopScore, value); }
	}

	public int Scores { get; private set; }
	public int Turns { get; private set; }
	public TimeSpan Timer { get; private set; }

	public GameResults LastGameResults { get; private set; }

	public bool TutorialMode { get; private set; }

	/// <summary>
	/// All boosters are offered only while the game is waiting for a move.
	/// </summary>
	public bool CanUndo => State == GameState.WaitForTurn && CheckForUndo();
	public bool CanClear => State == GameState.WaitForTurn && CheckForClear();
	public bool CanUpgrade => State == GameState.WaitForTurn && CheckForUpgrade();
	public bool CanHammer => State == GameState.WaitForTurn && CheckForHammer();

	public int TilesLevel
	{
		get { return StateData.TilesLevel; }
		// Values above the settings' level count are capped; Restart assigns only positive values.
		private set { StateData.TilesLevel = Mathf.Min(value, ScriptableSingleton<GameSettings>.Instance.GetLevelsCount()); }
	}
	
	/// <summary>
	/// Shared saved-game record: Begin restores from it, and OnBoardChanged, SetScores and Update
	/// write to it.
	/// </summary>
	private GameStateData StateData => MonoSingleton<GameApp>.Instance.UserData.GameStateData;

	protected override void OnSingletonInit()
	{
		_board = new Board(ScriptableSingleton<GameSettings>.Instance.BoardSize);
		_stateMachine = CreateStateMachine();
		_stateMachine.StateChangeEnd += OnStateChanged;
	}

	protected override void OnSingletonDestroy()
	{
	}

	private void Start()
	{
		// Lets the first Begin report firstTime in its GameStartMessage.
		_firstStartFlag = true;
		_stateMachine.Start(GameState.Begin);
	}

	private void Update()
	{
		// Elapsed time grows every frame outside Begin and End, including during boosters and
		// animations, and is saved each frame so a resumed game keeps it.
		if (State != GameState.Begin && State != GameState.End)
		{
			Timer += TimeSpan.FromSeconds(Time.deltaTime);
			StateData.Timer = Timer;
		}
	}

	/// <summary>
	/// Lists, for each state, the states it may move to; IfGuard attaches a condition to a
	/// transition, for example that a move result is pending.
	/// </summary>
	private StateMachine<GameState> CreateStateMachine()
	{
		StateMachine<GameState> stateMachine = new StateMachine<GameState>();

		stateMachine.In(GameState.Begin)
			.Goto(GameState.WaitForTurn);

		stateMachine.In(GameState.WaitForTurn)
			.Goto(GameState.TurnMove).IfGuard(() => _turnResult != null)
			.Goto(GameState.CheckTurnResult).IfGuard(() => _turnResult != null)
			.Goto(GameState.Begin)
			.Goto(GameState.UndoBooster).IfGuard(CheckForUndo)
			.Goto(GameState.ClearBooster).IfGuard(CheckForClear)
			.Goto(GameState.UpgradeBooster).IfGuard(CheckForUpgrade)
			.Goto(GameState.HammerBooster).IfGuard(CheckForHammer);
		
		stateMachine.In(GameState.UndoBooster)
			.Goto(GameState.WaitForTurn);

		stateMachine.In(GameState.ClearBooster)
			.Goto(GameState.WaitForTurn);

		stateMachine.In(GameState.UpgradeBooster)
			.Goto(GameState.WaitForTurn);

		stateMachine.In(GameState.HammerBooster)
			.Goto(GameState.WaitForTurn);

		stateMachine.In(GameState.TurnMove)
			.Goto(GameState.CheckTurnResult);

		stateMachine.In(GameState.CheckTurnResult)
			.Goto(GameState.WaitForTurn)
			.Goto(GameState.End);

		// End leads only back to Begin, which Restart triggers.
		stateMachine.In(GameState.End)
			.Goto(GameState.Begin)
			.Execute(OnRestart);
		
		return stateMachine;
	}

	private void OnStateChanged(GameState fromState, GameState toState)
	{
		if (_stateCoroutine != null)
		{
			StopCoroutine(_stateCoroutine);
			_stateCoroutine = null;
		}

		switch (toState)
		{
			case GameState.Begin:
				// The flags are passed into the coroutine by value, so clearing them right after
				// is safe for this start.
				_stateCoroutine = StartCoroutine(BeginCoroutine(_firstStartFlag, _restartFlag));
				_restartFlag = false;
				_firstStartFlag = false;
				break;

			case GameState.WaitForTurn:
				_stateCoroutine = StartCoroutine(WaitForTurnCoroutine());
				break;

			case GameState.UndoBooster:
				_stateCoroutine = StartCoroutine(UndoBoosterCoroutine());
				break;

			case GameState.ClearBooster:
				_stateCoroutine = StartCoroutine(ClearBoosterCoroutine());
				break;

			case GameState.UpgradeBooster:
				_stateCoroutine = StartCoroutine(UpgradeBoosterCoroutine());
				break;

			case GameState.HammerBooster:
				_stateCoroutine = StartCoroutine(HammerBoosterCoroutine());
				break;

			case GameState.TurnMove:
				_stateCoroutine = StartCoroutine(TurnMoveCoroutine());
				break;

			case GameState.CheckTurnResult:
				_stateCoroutine = StartCoroutine(CheckTurnResultCoroutine());
				break;

			case GameState.End:
				_stateCoroutine = StartCoroutine(EndCoroutine());
				break;

			default:
				// Any state without a coroutine here throws.
				throw new ArgumentOutOfRangeException(nameof(toState), toState, null);
		}
	}

	private void OnRestart()
	{
	}

	/// <summary>
	/// Removes every tile and resets the per-game counters. It then fills the board from the first
	/// source that applies: the explicit begin board, the saved game (not in tutorial mode), or
	/// random tiles. Finally it records the top-grade baseline, clears the one-shot inputs,
	/// notifies listeners and moves to WaitForTurn within the same frame.
	/// </summary>
	private IEnumerator BeginCoroutine(bool firstTime, bool restart)
	{
		_board.ForEachCell((tile, x, y) =>
		{
			if (tile != null)
			{
				Destroy(tile.gameObject);
			}

			_board.SetTileAt(x, y, null);
			return true;
		});

		_resultState = GameResults.State.Lose;
		_undoStack.Clear();
		_prevTopGrade = 1;
		Timer = TimeSpan.Zero;
		Turns = 0;
		_gameOverDebug = false;
		_gameWinDebug = false;

		if (_beginBoard != null)
		{
			_board.ForEachCell((tile, x, y) =>
			{
				// Rows first: _beginBoard[y, x].
				int grade = _beginBoard[y, x];
				if (grade > 0)
					CreateTile(x, y, grade);
				return true;
			});

			SetScores(0);
		}
		else if (!StateData.IsBoardEmpty() && !TutorialMode)
		{
			_board.ForEachCell((tile, x, y) =>
			{
				int grade = StateData.ReadBoard(x, y);
				if (grade > 0)
					CreateTile(x, y, grade);
				return true;
			});

			Timer = StateData.Timer;
			Turns = StateData.Turns;
			SetScores(StateData.Scores);
		}
		else
		{
			// For example, Restart(level, 5) starts with one grade-5 tile; otherwise the board
			// starts with two grade-1 tiles.
			if (_maxGrade > 0)
			{
				GenerateRandomTiles(1, _maxGrade, _maxGrade);
			}
			else
			{
				GenerateRandomTiles(2, 1, 1);
			}

			SetScores(0);
		}
		
		// Setting the baseline here keeps the starting tiles from triggering a top-grade message
		// on the first check.
		_prevTopGrade = _board.GetTopGrade();
		_beginBoard = null;
		_maxGrade = -1;
		
		OnBoardChanged();
		MessagesSystem.Send(this, new GameStartMessage(this, firstTime, restart));
		
		SwitchState(GameState.WaitForTurn);
		yield break;
	}

	/// <summary>
	/// Polls each frame for a result set by Turn. A changing move pushes its undo snapshot, counts
	/// a turn and goes to TurnMove. A move that changed nothing goes straight to CheckTurnResult,
	/// which then spawns no tile but still checks whether any move remains.
	/// </summary>
	private IEnumerator WaitForTurnCoroutine()
	{
		_turnResult = null;

		while (true)
		{
			// Leaves quietly when another call, such as a restart or a booster, has already
			// switched the state.
			if (State != GameState.WaitForTurn)
			{
				yield break;
			}

			if (_turnResult != null)
			{
				if (_turnResult.IsChanged)
				{
					_undoStack.Add(_turnResult.UndoSnapshot);
					
					// For example, the 101st push removes index 0, so the stack holds at most 100
					// snapshots.
					if (_undoStack.Count > UNDO_STEPS)
					{
						_undoStack.RemoveAt(0);
					}

					break;
				}
				
				SwitchState(GameState.CheckTurnResult);
			}
			
			// Clearing the result means an unchanged move is handled only once.
			_turnResult = null;
			yield return null;
		}

		// Reached only through the break after a changing move.
		Turns++;
		OnBoardChanged();
		SwitchState(GameState.TurnMove);
	}

	/// <summary>
	/// Destroys every tile at once, rebuilds the board from the newest snapshot (read as [x, y])
	/// and pops it. Turns and score are left as they are.
	/// </summary>
	private IEnumerator UndoBoosterCoroutine()
	{
		if (!CheckForUndo())
		{
			yield break;
		}

		foreach (Tile tile in _board)
		{
			DestroyImmediate(tile.gameObject);
		}
		
		int[,] undoSnapshot = _undoStack[_undoStack.Count - 1];
		_board.ForEachCell((tile, x, y) =>
		{
			var grade = undoSnapshot[x, y];
			if (grade > 0)
			{
				CreateTile(x, y, grade);
			}
			else
			{
				_board.SetTileAt(x, y, null);
			}

			return true;
		});
		
		_undoStack.RemoveAt(_undoStack.Count - 1);

		OnBoardChanged();
		
		MessagesSystem.Send(this, new BoosterUsedMessage(this, Resource.UndoBooster, false));

		SwitchState(GameState.WaitForTurn);
	}

	/// <summary>
	/// Removes all tiles of grade 1 or 2. The guard requires at least one such tile and one
	/// higher-grade tile, so the board never ends up empty.
	/// </summary>
	private IEnumerator ClearBoosterCoroutine()
	{
		if (!CheckForClear())
		{
			yield break;
		}

		_board.ForEachCell((tile, x, y) =>
		{
			if (tile != null && tile.Grade <= 2)
			{
				// The cell is freed at once, while the tile object stays visible until its
				// animation finishes.
				_board.SetTileAt(x, y, null);
				tile.UpgradeAnimation();
				tile.DestroyAfterAnimation();
			}

			return true;
		});
		OnBoardChanged();
		
		MessagesSystem.Send(this, new BoosterUsedMessage(this, Resource.ClearBooster, false));

		SwitchState(GameState.WaitForTurn);
	}

	/// <summary>
	/// Locks tiles above grade 10 and waits for SelectTile. Choosing a locked tile plays a refusal
	/// and keeps waiting. Choosing an unlocked tile replaces it with a new tile one grade higher
	/// and ends the booster. Cancelling also ends it, and afterwards every tile is unlocked.
	/// </summary>
	private IEnumerator UpgradeBoosterCoroutine()
	{
		if (!CheckForUpgrade())
		{
			yield break;
		}

		_cancelUpgrade = false;
		_selectedTile = null;
		
		foreach (Tile tile in _board)
		{
			if (tile.Grade > 10)
			{
				tile.Lock();
			}
		}
		
		while (!_cancelUpgrade)
		{
			if (_selectedTile != null)
			{
				if (!_selectedTile.IsLocked)
				{
					Debug.Log("Upgrade " + _selectedTile.name);
					Vector2Int? coords = _board.FindTileCoords(_selectedTile);
					// If the tile is not on the board, the loop exits with the cancel flag still
					// false.
					if (!coords.HasValue)
						break;

					_selectedTile.UpgradeAnimation();
					_selectedTile.DestroyAfterAnimation();
					// CreateTile overwrites the board slot, so the old tile is no longer
					// referenced by the board.
					CreateTile(coords.Value.x, coords.Value.y, _selectedTile.Grade + 1);
					// Draws the outgoing tile above its replacement while its animation plays and
					// before it destroys itself.
					_selectedTile.SetOrderMax();
					CheckTopGrade();
					MessagesSystem.Send(this, new BoosterUpgradeTryMessage(this, _selectedTile, true));
					break;
				}
				
				_selectedTile.LockTry();
				MonoSingleton<GameApp>.Instance.Sounds.Play(SoundId.TileWithChain);
				MessagesSystem.Send(this, new BoosterUpgradeTryMessage(this, _selectedTile, false));
				_selectedTile = null;
			}

			yield return null;
		}

		bool unlockSound = false;
		foreach (Tile tile in _board)
		{
			// The bitwise OR visits every tile, so each one is unlocked, and the sound plays once
			// if any tile was locked.
			unlockSound |= tile.Unlock();
		}

		if (unlockSound)
		{
			MonoSingleton<GameApp>.Instance.Sounds.Play(SoundId.TilesUnlock);
		}
		
		_resultUpgrade?.Invoke(!_cancelUpgrade);
		if (!_cancelUpgrade)
			OnBoardChanged();
		MessagesSystem.Send(this, new BoosterUsedMessage(this, Resource.UpgradeBooster, _cancelUpgrade));
		SwitchState(GameState.WaitForTurn);
	}

	/// <summary>
	/// Waits for any selected tile, removes it from the board and destroys it after its animation.
	/// The guard requires more than one tile, so the board is never emptied.
	/// </summary>
	private IEnumerator HammerBoosterCoroutine()
	{
		if (!CheckForHammer())
		{
			yield break;
		}

		_cancelHammer = false;
		_selectedTile = null;
		while(!_cancelHammer)
		{
			if (_selectedTile != null)
			{
				Debug.Log("Hammer " + _selectedTile.name);
				Vector2Int? coords = _board.FindTileCoords(_selectedTile);
				if (!coords.HasValue)
					break;

				_selectedTile.UpgradeAnimation();
				_selectedTile.DestroyAfterAnimation();
				_board.SetTileAt(coords.Value.x, coords.Value.y, null);
				break;
			}

			yield return null;
		}
		
		_resultHammer?.Invoke(!_cancelHammer);
		if (!_cancelHammer)
			OnBoardChanged();
		MessagesSystem.Send(this, new BoosterUsedMessage(this, Resource.HammerBooster, _cancelHammer));
		SwitchState(GameState.WaitForTurn);
	}

	/// <summary>
	/// Brings merging tiles to the front and plays one of two move sounds. It waits until no moved
	/// tile is still tweening, then destroys the merged tiles after their animation. Surviving
	/// tiles are upgraded, and their new grades are added to the score: two grade-3 tiles merging
	/// add 4.
	/// </summary>
	private IEnumerator TurnMoveCoroutine()
	{
		foreach (MoveInfo move in _turnResult.Merged)
		{
			move.Tile.SetOrderMax();
		}

		// The integer Range excludes its upper bound, so this picks 0 or 1.
		MonoSingleton<GameApp>.Instance.Sounds.Play(UnityEngine.Random.Range(0, 2) == 0 ? SoundId.TileMove_03 : SoundId.TileMove_05);

		yield return new WaitWhile(() => _turnResult.Moved.Any(info => info.Value.Tile.IsMoving));

		foreach (MoveInfo move in _turnResult.Merged)
		{
			move.Tile.DestroyAfterAnimation();
		}
				
		foreach (Tile tile in _turnResult.Upgraded)
		{
			tile.Upgrade();
		}

		int upgraded = _turnResult.Upgraded.Sum(tile => tile.Grade);
		if (upgraded > 0)
		{
			SetScores(Scores + upgraded);
		}
		
		SwitchState(GameState.CheckTurnResult);
	}

	/// <summary>
	/// Records the top grade; tutorial mode skips the win, spawn and loss checks. The game is won
	/// once the top grade reaches the level's maximum. After a changing move one grade-1 tile is
	/// spawned, and the game is lost when no move remains, unless a deadlock resolver lets play
	/// continue.
	/// </summary>
	private IEnumerator CheckTurnResultCoroutine()
	{
		int topGrade = CheckTopGrade();
		if (TutorialMode)
		{
			SwitchState(GameState.WaitForTurn);
			yield break;
		}
		
		if (topGrade == ScriptableSingleton<GameSettings>.Instance.GetTileMaxGrade(TilesLevel) || _gameWinDebug)
		{
			// game win
			_resultState = GameResults.State.Win;
			SwitchState(GameState.End);
			yield break;
		}

		if (_turnResult != null && _turnResult.IsChanged)
		{
			GenerateRandomTiles(1, 1, 1);
			OnBoardChanged();
		}
		
		if (!_board.CanMakeTurn() || _gameOverDebug)
		{
			if (_deadlockResolver != null)
			{
				// Waits for the resolver, then asks it whether play may go on.
				yield return _deadlockResolver.ResolveDeadlock();
				if (_deadlockResolver.DeadlockContinue)
				{
					SwitchState(GameState.WaitForTurn);
					yield break;
				}
			}

			_resultState = GameResults.State.Lose;
			SwitchState(GameState.End);	// game over
		}
		else
		{
			SwitchState(GameState.WaitForTurn);
		}
	}

	/// <summary>
	/// Clears the saved game so it is not resumed, then pauses 1 s after a win or 0.5 s after a
	/// loss. On a win, the completion reward is awarded only when this level equals the highest
	/// open level. The unlocked level is reported if OpenLevel rose, otherwise -1.
	/// </summary>
	private IEnumerator EndCoroutine()
	{
		_gameOverDebug = false;
		_gameWinDebug = false;
		
		StateData.Reset();

		if (_resultState == GameResults.State.Win)
		{
			yield return new WaitForSeconds(1.0f);
		}
		else
		{
			yield return new WaitForSeconds(0.5f);
		}
		
		int unlocked = -1;
		if (_resultState == GameResults.State.Win)
		{
			long openLevel = MonoSingleton<GameApp>.Instance.UserData.Get(Resource.OpenLevel);
			if (openLevel == TilesLevel)
			{
				ScriptableSingleton<GameSettings>.Instance.GameCompleteReward.Award(); 
			}

			long openLevelAfter = MonoSingleton<GameApp>.Instance.UserData.Get(Resource.OpenLevel);
			if (openLevelAfter > openLevel)
			{
				unlocked = (int)openLevelAfter;
			}
		}

		LastGameResults = CreateGameResults(_resultState, unlocked);
		MessagesSystem.Send(this, new GameEndMessage(this, LastGameResults));
	}

	/// <summary>
	/// Notifies listeners and, outside tutorial mode, saves the board snapshot and turn count.
	/// </summary>
	private void OnBoardChanged()
	{
		MessagesSystem.Send(this, new BoardChangedMessage(this));
		if (!TutorialMode)
		{
			StateData.UpdateBoard(_board.GetSnapshot());
			StateData.Turns = Turns;
		}
	}

	/// <summary>
	/// Returns the board's top grade and, when it beats the session's best, records it as a
	/// per-level record (outside tutorial mode) and announces it.
	/// </summary>
	private int CheckTopGrade()
	{
		int currentTopGrade = _board.GetTopGrade();

		if (currentTopGrade > _prevTopGrade)
		{
			_prevTopGrade = currentTopGrade;

			bool newRecord = false;
			if (!TutorialMode)
			{
				newRecord = MonoSingleton<GameApp>.Instance.UserData.SetLevelTopGrade(TilesLevel, currentTopGrade);
			}
			MessagesSystem.Send(this, new TopGradeMessage(this, TilesLevel, currentTopGrade, newRecord));
		}

		return currentTopGrade;
	}

	private GameResults CreateGameResults(GameResults.State result, int unlocked)
	{
		return new GameResults(result, Timer, _board.GetTopGrade(), TilesLevel, unlocked, Scores);
	}

	/// <summary>
	/// Switching to the current state does nothing; the state message is sent only when the machine
	/// reports the switch as done.
	/// </summary>
	private void SwitchState(GameState state)
	{
		if (State == state)
		{
			return;
		}

		if (_stateMachine.SwitchState(state) == StateMachine<GameState>.SwitchStateResult.Done)
		{
			MessagesSystem.Send(this, new GameStateMessage(this, State));
		}

	}

	/// <summary>
	/// A negative maxCount means filling the whole board, and the loop stops early once no cell is
	/// empty. Grades are drawn uniformly from minGrade to maxGrade inclusive, since the integer
	/// Range excludes its upper bound; (1, 1, 1) places one grade-1 tile.
	/// </summary>
	private void GenerateRandomTiles(int maxCount = -1, int minGrade = 1, int maxGrade = 1)
	{
		int generatedCount = 0;
		
		if (maxCount < 0)
		{
			maxCount = _board.Size.x * _board.Size.y;
		}

		while(generatedCount < maxCount)
		{
			List<Vector2Int> emptyCells = _board.GetEmptyCells();
			if (emptyCells.Count == 0)
				break;
			
			int emptyCellIndex = UnityEngine.Random.Range(0, emptyCells.Count);
			Vector2Int emptyCell = emptyCells[emptyCellIndex];

			int grade = UnityEngine.Random.Range(minGrade, maxGrade + 1);
			CreateTile(emptyCell.x, emptyCell.y, grade);
			generatedCount++;
		}
	}

	private Tile CreateTile(int x, int y, int grade)
	{
		Tile tile = Instantiate(ScriptableSingleton<GameSettings>.Instance.TilePrefab);
		tile.transform.SetParent(_tilesContainer);
		tile.transform.localScale = Vector3.one;
		tile.SetCoords(x, y);
		// The level is set before the grade, so the grade is clamped to this level's maximum.
		tile.SetLevel(TilesLevel);
		tile.SetGrade(grade);
		
		_board.SetTileAt(x, y, tile);

		return tile;
	}

	/// <summary>
	/// Sets the score and, outside tutorial mode, raises the stored top score if it is beaten and
	/// saves the score.
	/// </summary>
	private void SetScores(int value)
	{
		Scores = value;

		if (!TutorialMode)
		{
			MaxScores = Mathf.Max(MaxScores, Scores);
			StateData.Scores = Scores;
		}

		MessagesSystem.Send(this, new GameScoresMessage(this, MaxScores, Scores));
	}

	/// <summary>
	/// Rejects a move unless the game is waiting for a turn and no changing move is still pending.
	/// Returns whether the board changed.
	/// </summary>
	public bool Turn(TurnType turnType)
	{
		if (State != GameState.WaitForTurn || (_turnResult != null && _turnResult.IsChanged))
		{
			return false;
		}

		_turnResult = _board.Turn(turnType);

		return _turnResult.IsChanged;
	}

	public void SelectTile(Tile tile)
	{
		_selectedTile = tile;
	}

	public void Restart(int tilesLevel = -1, int maxGrade = -1)
	{
		if (tilesLevel > 0)
		{
			TilesLevel = tilesLevel;
		}
		_maxGrade = maxGrade;
		InternalRestart(false);
	}
	
	public void Restart(int tilesLevel = -1, int[,] board = null, bool tutorMode = false)
	{
		if (tilesLevel > 0)
		{
			TilesLevel = tilesLevel;
		}
		_beginBoard = board;
		InternalRestart(tutorMode);
	}

	public void Restart(int tilesLevel = -1)
	{
		if (tilesLevel > 0)
		{
			TilesLevel = tilesLevel;
		}
		InternalRestart(false);
	}

	/// <summary>
	/// Sets tutorial mode, marks a restart, clears the saved game so Begin will not resume it, and
	/// switches to Begin.
	/// </summary>
	private void InternalRestart(bool tutorMode)
	{
		TutorialMode = tutorMode;
		_restartFlag = true;
		StateData.Reset();
		MessagesSystem.Send(this, new GameRestartMessage(this));
		SwitchState(GameState.Begin);
	}

	public void SetDeadlockResolver(IDeadlockResolver resolver)
	{
		_deadlockResolver = resolver;
	}

	public void UndoBooster()
	{
		SwitchState(GameState.UndoBooster);
	}

	public bool CheckForUndo()
	{
		return _undoStack.Any();
	}

	public void ClearBooster()
	{
		SwitchState(GameState.ClearBooster);
	}

	public bool CheckForClear()
	{
		// Both kinds must exist, so clearing leaves at least one tile.
		return _board.Any(t => t.Grade <= 2) && _board.Any(t => t.Grade > 2);
	}

	public void UpgradeBooster(Action<bool> result = null)
	{
		_resultUpgrade = result;
		SwitchState(GameState.UpgradeBooster);
	}

	public void CancelUpgradeBooster()
	{
		_cancelUpgrade = true;
	}
	
	public bool CheckForUpgrade()
	{
		return true;
	}

	public bool CheckForHammer()
	{
		return _board.TilesCount > 1;
	}

	public void HammerBooster(Action<bool> result = null)
	{
		_resultHammer = result;
		SwitchState(GameState.HammerBooster);
	}

	public void CancelHammerBooster()
	{
		_cancelHammer = true;
	}

	/// <summary>
	/// Forces a loss at the next result check.
	/// </summary>
	void IGameDebug.GameOver()
	{
		_gameOverDebug = true;
	}

	/// <summary>
	/// Forces a win at the next result check.
	/// </summary>
	void IGameDebug.GameWin()
	{
		_gameWinDebug = true;
	}
}
