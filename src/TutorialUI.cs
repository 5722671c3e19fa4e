/*
 * Runs the tutorial parts in order as one coroutine. Before each part it waits for the game to go
 * idle and may restart the game with a fixed board. It then waits for a non-cancelled use of the
 * part's booster, or, in the gameplay part, for Turns to rise above zero. Each finished part sends
 * a TutorialPartPassedMessage, and after the last part the menu pops itself. Any exit stops the
 * run, whatever the operation, and restarts a game still in tutorial mode at the level saved on
 * entry.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorial from the settings menu: each part starts a small board in tutorial mode and is
/// passed by its action; at the end (or on skip) a normal game starts again at the level played
/// before.
/// </summary>
public class TutorialUI : BaseMenuUI
{
    [SerializeField] private Text _title;
    [SerializeField] private Text _hint;

    private static readonly TutorialPartPassedMessage.PartType[] Parts =
    {
        TutorialPartPassedMessage.PartType.GamePlay,
        TutorialPartPassedMessage.PartType.Undo,
        TutorialPartPassedMessage.PartType.Upgrade,
        TutorialPartPassedMessage.PartType.Clear,
        TutorialPartPassedMessage.PartType.Hammer,
    };

    /// <summary>
    /// The level played when the tutorial started; OnExit restarts at this level.
    /// </summary>
    private int _level;
    /// <summary>
    /// Set while the parts run, so a second enter cannot start another run.
    /// </summary>
    private Coroutine _run;
    /// <summary>
    /// The booster the current part waits for; while it is null, OnBoosterUsed ignores every
    /// message.
    /// </summary>
    private Resource? _booster;
    private bool _passed;

    public override MenuType Type => MenuType.Tutorial;

    /// <summary>
    /// The listener stays registered for the object's whole life; _booster decides which uses
    /// count.
    /// </summary>
    private void Awake()
    {
        MessagesSystem.AddListener<BoosterUsedMessage>(OnBoosterUsed);
    }

    private void OnDestroy()
    {
        MessagesSystem.RemoveListener<BoosterUsedMessage>(OnBoosterUsed);
    }

    protected override IEnumerator OnEnter(StackOperation operation, BaseMenuUI fromMenu, params object[] data)
    {
        Localization.LocalizeText(_title, "title_tutorial");

        Anim.enabled = true;
        yield return PlayAnimation("Tutorial_open");

        // Parts start only on a push or change with no run active; returning by Pop starts none.
        if (operation != StackOperation.Pop && _run == null)
        {
            _level = Game.Instance.TilesLevel;
            _run = StartCoroutine(RunParts());
        }
    }

    protected override IEnumerator OnExit(StackOperation operation, BaseMenuUI toMenu)
    {
        // Every exit stops the parts, including one caused by a menu pushed on top.
        if (_run != null)
        {
            StopCoroutine(_run);
            _run = null;
        }
        _booster = null;

        // The normal game comes back only if the game is still in tutorial mode.
        if (Game.Instance.TutorialMode)
        {
            yield return WaitForGameIdle();
            Game.Instance.Restart(_level);
        }

        yield return PlayAnimation("Tutorial_close");
        Anim.enabled = false;
    }

    public void SkipPressed()
    {
        SetInteractibleUI(false);
        MenuManagerUI.Instance.PopMenu();
    }

    public void UndoPressed()
    {
        GameUI.Instance.UndoPressed();
    }

    public void UpgradePressed()
    {
        GameUI.Instance.UpgradePressed();
    }

    public void ClearPressed()
    {
        GameUI.Instance.ClearPressed();
    }

    public void HammerPressed()
    {
        GameUI.Instance.HammerPressed();
    }

    private IEnumerator RunParts()
    {
        foreach (var part in Parts)
        {
            yield return WaitForGameIdle();

            // The undo part goes on from the gameplay board, so the move made there can be undone.
            var board = GetBoard(part);
            // The Undo part has no board, so it goes on from the gameplay board without a restart.
            if (board != null)
                Game.Instance.Restart(_level, board, true);

            // The hint key comes from the lowercased part name; for example, Hammer uses
            // "tutor_hammer".
            Localization.LocalizeText(_hint, "tutor_" + part.ToString().ToLower());

            // Reset before the booster is set, so a booster used in an earlier part does not
            // count.
            _passed = false;
            _booster = GetBooster(part);
            if (_booster.HasValue)
                yield return new WaitUntil(() => _passed);
            else
                yield return new WaitUntil(() => Game.Instance.Turns > 0);
            // Cleared so that booster use between parts does not set _passed.
            _booster = null;

            MessagesSystem.Send(this, new TutorialPartPassedMessage(TutorialPartPassedMessage.StartMode.Settings, part));
        }

        // Cleared before PopMenu, so the OnExit it starts finds no run to stop and does not end
        // this coroutine.
        _run = null;
        MenuManagerUI.Instance.PopMenu();
    }

    private void OnBoosterUsed(object sender, BoosterUsedMessage msg)
    {
        // A nullable comparison: while _booster is null it never matches, so no message sets
        // _passed.
        if (!msg.IsCancel && msg.Booster == _booster)
            _passed = true;
    }

    private static Resource? GetBooster(TutorialPartPassedMessage.PartType part)
    {
        switch (part)
        {
            case TutorialPartPassedMessage.PartType.Undo: return Resource.UndoBooster;
            case TutorialPartPassedMessage.PartType.Upgrade: return Resource.UpgradeBooster;
            case TutorialPartPassedMessage.PartType.Clear: return Resource.ClearBooster;
            case TutorialPartPassedMessage.PartType.Hammer: return Resource.HammerBooster;
            default: return null;
        }
    }

    /// <summary>
    /// Boards are [row, column]: two equal tiles to merge, then boards each booster applies to.
    /// </summary>
    private static int[,] GetBoard(TutorialPartPassedMessage.PartType part)
    {
        switch (part)
        {
            case TutorialPartPassedMessage.PartType.GamePlay:
                // The two 1s share row 1 at both ends, so a horizontal swipe brings them together.
                return new[,] { { 0, 0, 0, 0 }, { 1, 0, 0, 1 }, { 0, 0, 0, 0 }, { 0, 0, 0, 0 } };
            case TutorialPartPassedMessage.PartType.Upgrade:
                return new[,] { { 0, 0, 0, 0 }, { 0, 2, 3, 0 }, { 0, 0, 0, 0 }, { 0, 0, 0, 0 } };
            case TutorialPartPassedMessage.PartType.Clear:
                return new[,] { { 1, 0, 0, 2 }, { 0, 3, 0, 0 }, { 0, 0, 1, 0 }, { 0, 0, 0, 0 } };
            case TutorialPartPassedMessage.PartType.Hammer:
                return new[,] { { 0, 0, 0, 0 }, { 0, 4, 1, 0 }, { 0, 0, 0, 0 }, { 0, 0, 0, 0 } };
            // GamePlay, Upgrade, Clear and Hammer have boards; Undo gets null and keeps the
            // current board.
            default:
                return null;
        }
    }
}
