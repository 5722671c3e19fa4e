/*
 * Drives the settings menu. On entry it fills the grade-style and language labels, snaps the sound
 * and music switches to their stored states, and then plays the open animation. Each button starts
 * a coroutine that plays its named animation before acting. The actions toggle UserData flags,
 * switch the grade style, or open the tutorial, language, new-game, share or collection screens.
 * The tutorial, language and grade-style buttons do nothing while the game is in tutorial mode.
 */
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class SettingsUI : BaseMenuUI
{
    [SerializeField] private  SkeletonGraphic _toggleAnimSound;
    [SerializeField] private  SkeletonGraphic _toggleAnimMusic;
    [SerializeField] private  Text            _toggleStateSound;
    [SerializeField] private  Text            _toggleStateMusic;
    [SerializeField] private  Text            _stateLanguage;
    [SerializeField] private  Text            _stateGradeStyles;
    
    public override MenuType Type => MenuType.Settings;

    protected override IEnumerator OnEnter(StackOperation operation, BaseMenuUI fromMenu, params object[] data)
    {
        yield return AnimOpenCoroutine();
    }

    protected override IEnumerator OnExit(StackOperation operation, BaseMenuUI toMenu)
    {
        // The close animation is skipped when moving to the language menu, which is pushed on top
        // of settings; a null target still closes.
        if (toMenu == null || toMenu.Type != MenuType.Language)
            yield return AnimCloseCoroutine();
    }

    public void SoundTogglePressed()
    {
        // The flag is flipped before animating so the switch plays toward the new value; for
        // example, sounds on becomes off and plays swt_off.
        GameApp.Instance.UserData.SoundsEnabled = !GameApp.Instance.UserData.SoundsEnabled;
        
        StartCoroutine(AnimToggleCoroutine(_toggleAnimSound, _toggleStateSound, GameApp.Instance.UserData.SoundsEnabled));
    }
    
    public void MusicTogglePressed()
    {
        GameApp.Instance.UserData.MusicEnabled = !GameApp.Instance.UserData.MusicEnabled;
        
        StartCoroutine(AnimToggleCoroutine(_toggleAnimMusic, _toggleStateMusic, GameApp.Instance.UserData.MusicEnabled));
    }

    public void LikePressed()
    {
        StartCoroutine(AnimLikeButtonCoroutine());
    }
    
    public void StarPressed()
    {
        StartCoroutine(AnimStarButtonCoroutine());
    }
    
    public void NewGamePressed()
    {
        StartCoroutine(AnimNewButtonCoroutine());
    }

    public void TutorPressed()
    {
        StartCoroutine(AnimTutorButtonCoroutine());
    }

    public void LanguagePressed()
    {
        StartCoroutine(AnimLanguageButtonCoroutine());
    }

    public void GradeStylesPressed()
    {
        StartCoroutine(AnimGradeStyleButtonCoroutine());
    }
    
    public void UpdateStateText()
    {
        // Only Numbers and Power set a label; any other style leaves the previous text in place.
        switch (GameApp.Instance.UserData.GradesStyle)
        {
            case GradeStyleType.Numbers:
                _stateGradeStyles.text = "1..2..3..4";
                break;
            case GradeStyleType.Power:
                _stateGradeStyles.text = "2..4..8..16";
                break;
        }
        
        // The key is built from the language value and lowercased; for example, a value printing
        // as English gives lang_english.
        var key = $"lang_{GameApp.Instance.UserData.Language}".ToLower();
        Localization.LocalizeText(_stateLanguage, key);
    }

    private IEnumerator AnimOpenCoroutine()
    {
        Anim.enabled = true;
        
        UpdateStateText();
        SetMenuSkin("sound_on");
        
        var soundsEnabled = GameApp.Instance.UserData.SoundsEnabled;
        var musicEnabled = GameApp.Instance.UserData.MusicEnabled;

        // The switches are snapped rather than animated on open, so they already show the stored
        // state before the open animation plays.
        SetToggle(_toggleAnimSound, _toggleStateSound, soundsEnabled);
        SetToggle(_toggleAnimMusic, _toggleStateMusic, musicEnabled);
        
        yield return PlayAnimation("Settings_open");
    }

    private IEnumerator AnimCloseCoroutine()
    {
        yield return PlayAnimation("Settings_close");
        
        Anim.enabled = false;
    }

    private IEnumerator AnimNewButtonCoroutine()
    {
        SetInteractibleUI(false);

        yield return PlayAnimation("Settings_new");

        NewGameMenuUI.Change(-1, false, true);
    }
    
    private IEnumerator AnimTutorButtonCoroutine()
    {
        // In tutorial mode the coroutine ends at once, before input is blocked or any animation
        // plays.
        if (Game.Instance.TutorialMode)
            yield break;

        SetInteractibleUI(false);

        yield return PlayAnimation("Settings_tutorial");

        // Tutorial replaces settings through ChangeMenu, while language below is pushed, so
        // settings stays on the stack under it.
        MenuManagerUI.Instance.ChangeMenu(MenuType.Tutorial);
    }

    private IEnumerator AnimLanguageButtonCoroutine()
    {
        if (Game.Instance.TutorialMode)
            yield break;

        SetInteractibleUI(false);

        yield return PlayAnimation("Settings_language");

        MenuManagerUI.Instance.PushMenu(MenuType.Language);
    }

    private IEnumerator AnimGradeStyleButtonCoroutine()
    {
        if (Game.Instance.TutorialMode)
            yield break;

        // Input is not blocked here because the menu stays open and only the labels change
        // afterwards.
        yield return PlayAnimation("Settings_grade");

        var userData = GameApp.Instance.UserData;
        // Switches between the two styles; any other stored value becomes Numbers.
        if (userData.GradesStyle == GradeStyleType.Numbers)
            userData.GradesStyle = GradeStyleType.Power;
        else
            userData.GradesStyle = GradeStyleType.Numbers;

        UpdateStateText();
    }

    private IEnumerator AnimLikeButtonCoroutine()
    {
        yield return PlayAnimation("Settings_like");

        // Builds a win result from the live game's timer, the board's top grade, the tile level
        // and the score, then waits for the share UI.
        var results = new GameResults(GameResults.State.Win,
                                      Game.Instance.Timer, 
                                      Game.Instance.Board.GetTopGrade(),
                                      Game.Instance.TilesLevel,
                                      -1,
                                      Game.Instance.Scores);
        
        yield return GameResultsShareUI.Instance.Show(results);
    }

    private IEnumerator AnimStarButtonCoroutine()
    {
        yield return PlayAnimation("Settings_star");
        
        MenuManagerUI.Instance.PushMenu(MenuType.GunsCollection);
    }

    private IEnumerator AnimToggleCoroutine(SkeletonGraphic toggle, Text state, bool enabled)
    {
        Localization.LocalizeText(state, enabled ? "title_on" : "title_off");
        
        string animName = enabled ? "swt_on" : "swt_off";
        // Track 0 with looping off, so the switch animation plays once.
        var trackEntry = toggle.AnimationState.SetAnimation(0, animName, false);
        
        // The coroutine finishes when Spine reports this track entry complete.
        yield return new WaitForSpineAnimationComplete(trackEntry);
    }
    
    private void SetToggle(SkeletonGraphic toggle, Text state, bool enabled)
    {
        Localization.LocalizeText(state, enabled ? "title_on" : "title_off");
        
        string animName = enabled ? "swt_on" : "swt_off";
        var trackEntry = toggle.AnimationState.SetAnimation(0, animName, false);

        // Moving the track time to the animation end shows the final on or off pose without
        // playing the transition.
        trackEntry.TrackTime = trackEntry.AnimationEnd;
    }
}
