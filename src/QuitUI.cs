/*
 * Shows the quit confirmation dialog, playing named animations on open and close with the animator
 * switched on only between them. Yes plays its animation and then exits the application. No blocks
 * input, plays its animation and pops the menu, which in turn runs the close animation.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class QuitUI : BaseMenuUI
{
    public override MenuType Type => MenuType.Quit;

    protected override IEnumerator OnEnter(StackOperation operation, BaseMenuUI fromMenu, params object[] data)
    {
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
        StartCoroutine(AnimLaterButtonCoroutine());
    }

    IEnumerator AnimOpenCoroutine()
    {
        Anim.enabled = true;

        yield return PlayAnimation("Exit_open");
    }

    IEnumerator AnimCloseCoroutine()
    {
        yield return PlayAnimation("Exit_close");

        Anim.enabled = false;
    }

    IEnumerator AnimLaterButtonCoroutine()
    {
        SetInteractibleUI(false);

        yield return PlayAnimation("Exit_no");

        MenuManagerUI.Instance.PopMenu();
    }

    IEnumerator AnimYesButtonCoroutine()
    {
        // Input is not blocked here, and the application exits only after the yes animation has
        // finished.
        yield return PlayAnimation("Exit_yes");

        Application.Quit();
    }
}
