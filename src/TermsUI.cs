/*
 * Shows the terms dialog, with an animation on open and on close. The link button plays its
 * animation and opens the terms link while the dialog stays up. The yes button blocks input, plays
 * its animation, grants tracking consent and pops the menu, which plays the close animation.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class TermsUI : BaseMenuUI
{
    public override MenuType Type => MenuType.Terms;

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

    public void LinkPressed()
    {
        StartCoroutine(AnimLinkButtonCoroutine());
    }

    IEnumerator AnimOpenCoroutine()
    {
        Anim.enabled = true;

        yield return PlayAnimation("Terms_open");
    }

    IEnumerator AnimCloseCoroutine()
    {
        yield return PlayAnimation("Terms_close");

        Anim.enabled = false;
    }

    IEnumerator AnimLinkButtonCoroutine()
    {
        // The dialog is not popped here, so the user can still accept after following the link.
        yield return PlayAnimation("Terms_link");

        GameApp.Instance.OpenTermsLink();
    }

    IEnumerator AnimYesButtonCoroutine()
    {
        SetInteractibleUI(false);

        yield return PlayAnimation("Terms_yes");

        // Consent is granted only through yes, after its animation and before the menu is popped.
        Kochava.Tracker.SetConsentGranted(true);
        
        MenuManagerUI.Instance.PopMenu();
    }
}
