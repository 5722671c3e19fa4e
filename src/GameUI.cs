using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main screen: score and best score, the booster buttons, the settings button and the back
/// key; it opens the terms at the first start and the new game screen when a game ends. On a board
/// with no move left it asks whether to go on with a booster.
/// </summary>
public class GameUI : MonoSingleton<GameUI>, IDeadlockResolver
{
    private static readonly Resource[] Boosters = {Resource.UndoBooster, Resource.ClearBooster, Resource.UpgradeBooster, Resource.HammerBooster};

    [SerializeField] private Text _score;
    [SerializeField] private Text _bestScore;

    private int _scores;
    private int _maxScores;
    private bool _termsPending;

    public bool DeadlockContinue { get; private set; }

    protected override void OnSingletonInit()
    {
        Game.Instance.SetDeadlockResolver(this);
        MessagesSystem.AddListener<GameScoresMessage>(OnGameScores);
        MessagesSystem.AddListener<LanguageChangedMessage>(OnLanguageChanged);
        MessagesSystem.AddListener<BoosterUsedMessage>(OnBoosterUsed);
        MessagesSystem.AddListener<GameEndMessage>(OnGameEnd);
        MessagesSystem.AddListener<UserDataLoadMessage>(OnUserDataLoad);
    }

    protected override void OnSingletonDestroy()
    {
        MessagesSystem.RemoveListener<GameScoresMessage>(OnGameScores);
        MessagesSystem.RemoveListener<LanguageChangedMessage>(OnLanguageChanged);
        MessagesSystem.RemoveListener<BoosterUsedMessage>(OnBoosterUsed);
        MessagesSystem.RemoveListener<GameEndMessage>(OnGameEnd);
        MessagesSystem.RemoveListener<UserDataLoadMessage>(OnUserDataLoad);
    }

    public void UndoPressed()
    {
        UseBooster(Resource.UndoBooster, ShopType.UndoShop, () => Game.Instance.UndoBooster());
    }

    public void ClearPressed()
    {
        UseBooster(Resource.ClearBooster, ShopType.ClearShop, () => Game.Instance.ClearBooster());
    }

    public void UpgradePressed()
    {
        // A second press while the booster waits for a tile takes it back.
        if (Game.Instance.State == GameState.UpgradeBooster)
            Game.Instance.CancelUpgradeBooster();
        else
            UseBooster(Resource.UpgradeBooster, ShopType.UpgrdeShop, () => Game.Instance.UpgradeBooster());
    }

    public void HammerPressed()
    {
        if (Game.Instance.State == GameState.HammerBooster)
            Game.Instance.CancelHammerBooster();
        else
            UseBooster(Resource.HammerBooster, ShopType.HummerShop, () => Game.Instance.HammerBooster());
    }

    public void SettingsPressed()
    {
        MenuManagerUI.Instance.PushMenu(MenuType.Settings);
    }

    public IEnumerator ResolveDeadlock()
    {
        DeadlockContinue = false;

        // Only a booster can free a board with no move left: with none in stock the game is lost.
        var userData = GameApp.Instance.UserData;
        if (!Boosters.Any(b => userData.Get(b) > 0))
            yield break;

        var menus = MenuManagerUI.Instance;
        menus.PushMenu(MenuType.Deadlock, (Action) (() => DeadlockContinue = true));
        yield return new WaitUntil(() => !menus.IsBusy && !menus.InStack(MenuType.Deadlock));
    }

    private void UseBooster(Resource booster, ShopType shop, Action use)
    {
        if (Game.Instance.TutorialMode || GameApp.Instance.UserData.Get(booster) > 0)
            use();
        else
            ShopMenuUI.Push(shop);
    }

    private void Update()
    {
        var menus = MenuManagerUI.Instance;

        // Pushed here rather than from the load message, which arrives while the data is read.
        if (_termsPending)
        {
            _termsPending = false;
            menus.PushMenu(MenuType.Terms);
        }

        if (!Input.GetKeyDown(KeyCode.Escape) || menus.IsBusy)
            return;

        // The terms screen is left only by accepting.
        var stack = menus.Stack;
        if (stack.Count == 0)
            menus.PushMenu(MenuType.Quit);
        else if (stack[stack.Count - 1] is NewGameMenuUI newGame)
            newGame.ClosePressed();
        else if (!(stack[stack.Count - 1] is TermsUI))
            menus.PopMenu();
    }

    private void OnUserDataLoad(object sender, UserDataLoadMessage msg)
    {
        if (msg.Default)
            _termsPending = true;
    }

    private void OnGameScores(object sender, GameScoresMessage msg)
    {
        _scores = msg.Scores;
        _maxScores = msg.MaxScores;
        UpdateScores();
    }

    private void OnLanguageChanged(object sender, LanguageChangedMessage msg)
    {
        UpdateScores();
    }

    private void UpdateScores()
    {
        Localization.LocalizeTextFormat(_score, "text_score", _scores);
        Localization.LocalizeTextFormat(_bestScore, "text_best_score", _maxScores);
    }

    private void OnBoosterUsed(object sender, BoosterUsedMessage msg)
    {
        var userData = GameApp.Instance.UserData;

        if (!msg.IsCancel && !Game.Instance.TutorialMode && userData.Get(msg.Booster) > 0)
            userData.Add(msg.Booster, -1);
    }

    private void OnGameEnd(object sender, GameEndMessage msg)
    {
        NewGameMenuUI.Change(msg.Result.PlayLevel, true, false);

        var userData = GameApp.Instance.UserData;
        if (msg.Result.Result == GameResults.State.Win && !userData.RateUsDisabled && userData.RateUsShown.Date != DateTime.Today)
            MenuManagerUI.Instance.PushMenu(MenuType.Rate);
    }
}
