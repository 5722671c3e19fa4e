/*
 * Lets the player pick a level from 1 to OpenLevels, where OpenLevels is the user's OpenLevel
 * value clamped to the configured level count. Change replaces the top menu when any menu is open
 * and pushes otherwise. Pressing Play runs the play animation and sends a GameRestartUIMessage
 * describing the game being left. It then waits for the game to go idle, restarts at the chosen
 * level and pops this menu.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// New game screen: picks one of the open levels and restarts the game there; after a game over it
/// also shows the last results and cannot be closed without playing.
/// </summary>
public class NewGameMenuUI : BaseMenuUI
{
    [SerializeField] private Text _title;
    [SerializeField] private Text _level;
    [SerializeField] private Text _results;

    /// <summary>
    /// The selected level, counted from 1.
    /// </summary>
    private int _selectedLevel = 1;
    private bool _gameOver;
    /// <summary>
    /// When false, ClosePressed does nothing, so Play is the only way out.
    /// </summary>
    private bool _canClose = true;

    public override MenuType Type => MenuType.NewGame;

    public bool CanClose => _canClose;

    /// <summary>
    /// level -1 means the level being played now.
    /// </summary>
    public static void Change(int level, bool gameOver, bool canClose)
    {
        var manager = MenuManagerUI.Instance;

        if (manager.Stack.Count > 0)
            manager.ChangeMenu(MenuType.NewGame, level, gameOver, canClose);
        else
            manager.PushMenu(MenuType.NewGame, level, gameOver, canClose);
    }

    protected override IEnumerator OnEnter(StackOperation operation, BaseMenuUI fromMenu, params object[] data)
    {
        // Returning from a menu pushed on top keeps the choice made before.
        if (data.Length >= 3)
        {
            var level = (int) data[0];
            // A negative level means the level now played. For example, level -1 with TilesLevel 7
            // and OpenLevels 5 selects 5.
            _selectedLevel = Mathf.Clamp(level < 0 ? Game.Instance.TilesLevel : level, 1, OpenLevels);
            _gameOver = (bool) data[1];
            _canClose = (bool) data[2];
        }

        UpdateTexts();

        Anim.enabled = true;
        yield return PlayAnimation("NewGame_open");
    }

    protected override IEnumerator OnExit(StackOperation operation, BaseMenuUI toMenu)
    {
        // On a push this menu stays visible beneath the new one, so there is no close animation
        // and the Animator stays enabled.
        if (operation == StackOperation.Push)
            yield break;

        yield return PlayAnimation("NewGame_close");
        Anim.enabled = false;
    }

    public void LeftPressed()
    {
        // Wraps around: with OpenLevels 4, going left from 1 gives 4.
        _selectedLevel = _selectedLevel > 1 ? _selectedLevel - 1 : OpenLevels;
        UpdateTexts();
    }

    public void RightPressed()
    {
        // Wraps around: with OpenLevels 4, going right from 4 gives 1.
        _selectedLevel = _selectedLevel < OpenLevels ? _selectedLevel + 1 : 1;
        UpdateTexts();
    }

    public void PlayPressed()
    {
        StartCoroutine(AnimPlayCoroutine());
    }

    public void ClosePressed()
    {
        if (!_canClose)
            return;

        // Input is turned off before the pop is queued.
        SetInteractibleUI(false);
        MenuManagerUI.Instance.PopMenu();
    }

    private static int OpenLevels
    {
        get
        {
            var open = (int) GameApp.Instance.UserData.Get(Resource.OpenLevel);
            // The lower bound of 1 keeps the range valid even when the stored value is 0.
            return Mathf.Clamp(open, 1, GameSettings.Instance.GetLevelsCount());
        }
    }

    private void UpdateTexts()
    {
        // Results are read only after a game over. The title shows a win or a game-over message
        // then, and the new-game title otherwise.
        var last = _gameOver ? Game.Instance.LastGameResults : null;
        var win = last != null && last.Result == GameResults.State.Win;

        Localization.LocalizeText(_title, !_gameOver ? "title_new_game" : win ? "title_win" : "title_game_over");
        Localization.LocalizeTextFormat(_level, "text_level", _selectedLevel, OpenLevels);

        if (last != null)
            Localization.LocalizeTextFormat(_results, win ? "text_results_win" : "text_results_lose", last.TotalScore, last.MaxGrade);
        else
            _results.text = "";
    }

    private IEnumerator AnimPlayCoroutine()
    {
        SetInteractibleUI(false);

        yield return PlayAnimation("NewGame_play");

        var game = Game.Instance;
        // The place reports whether this menu was opened after a game over.
        var place = _gameOver ? GameRestartUIMessage.PlaceType.GameOver : GameRestartUIMessage.PlaceType.Settings;
        // The game's level, top grade and scores are read here, before Restart replaces them.
        MessagesSystem.Send(this, new GameRestartUIMessage(place, game.TilesLevel, game.Board.GetTopGrade(), game.Scores, 0, game.TutorialMode));

        yield return WaitForGameIdle();

        game.Restart(_selectedLevel);

        // The menu pops only after the restart has been requested.
        MenuManagerUI.Instance.PopMenu();
    }
}
