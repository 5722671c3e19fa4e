/*
 * Runs the rate-us prompt, whose open and close play named animations. Later plays its animation
 * and pops the menu without setting RateUsDisabled. Yes calls OpenRateUs, sets RateUsDisabled and
 * pops. Close sets the same flag and pops at once, with no button animation of its own.
 */
using System;
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class RateUI : BaseMenuUI
{
    public override MenuType Type => MenuType.Rate;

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

    public void LaterPressed()
    {
        StartCoroutine(AnimLaterButtonCoroutine());
    }

    public void ClosePressed()
    {
        GameApp.Instance.UserData.RateUsDisabled = true;
        MenuManagerUI.Instance.PopMenu();
    }

    IEnumerator AnimOpenCoroutine()
    {
        Anim.enabled = true;

        yield return PlayAnimation("Like_open");

        // The shown time is written only after the open animation completes, not when the menu is
        // entered.
        GameApp.Instance.UserData.RateUsShown = DateTime.Now;
    }

    IEnumerator AnimCloseCoroutine()
    {
        yield return PlayAnimation("Like_close2");

        Anim.enabled = false;
    }

    IEnumerator AnimLaterButtonCoroutine()
    {
        SetInteractibleUI(false);

        yield return PlayAnimation("Like_later");

        MenuManagerUI.Instance.PopMenu();
    }

    IEnumerator AnimYesButtonCoroutine()
    {
        SetInteractibleUI(false);

        yield return PlayAnimation("Like_yes");

        GameApp.Instance.OpenRateUs();
        // This is the same flag the close button sets, so yes and close both set it while later
        // leaves it untouched.
        GameApp.Instance.UserData.RateUsDisabled = true;

        MenuManagerUI.Instance.PopMenu();
    }
}
