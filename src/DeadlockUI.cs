using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks whether to go on with a board that has no move left, using a booster; yes calls the action
/// it was opened with, no or the back key leave the game lost.
/// </summary>
public class DeadlockUI : BaseMenuUI
{
    [SerializeField] private Text _title;
    [SerializeField] private Text _text;

    private Action _onContinue;

    public override MenuType Type => MenuType.Deadlock;

    protected override IEnumerator OnEnter(StackOperation operation, BaseMenuUI fromMenu, params object[] data)
    {
        _onContinue = data.Length > 0 ? data[0] as Action : null;

        Localization.LocalizeText(_title, "title_deadlock");
        Localization.LocalizeText(_text, "text_deadlock");

        yield return AnimOpenCoroutine();
    }

    protected override IEnumerator OnExit(StackOperation operation, BaseMenuUI toMenu)
    {
        yield return AnimCloseCoroutine();
    }

    public void YesPressed()
    {
        StartCoroutine(AnimYesButtonCoroutine());
    }

    public void NoPressed()
    {
        StartCoroutine(AnimNoButtonCoroutine());
    }

    IEnumerator AnimOpenCoroutine()
    {
        Anim.enabled = true;

        yield return PlayAnimation("Deadlock_open");
    }

    IEnumerator AnimCloseCoroutine()
    {
        yield return PlayAnimation("Deadlock_close");

        Anim.enabled = false;
    }

    IEnumerator AnimNoButtonCoroutine()
    {
        SetInteractibleUI(false);

        yield return PlayAnimation("Deadlock_no");

        MenuManagerUI.Instance.PopMenu();
    }

    IEnumerator AnimYesButtonCoroutine()
    {
        SetInteractibleUI(false);

        yield return PlayAnimation("Deadlock_yes");

        _onContinue?.Invoke();
        MenuManagerUI.Instance.PopMenu();
    }
}
