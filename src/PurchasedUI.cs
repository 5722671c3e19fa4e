/*
 * Pushed with a RewardResult. OnEnter splits the result into resource rewards and writes one
 * localized line for each reward. The resource name comes from a key built from the lowercased
 * enum name, so UndoBooster uses "resource_undobooster". OkPressed pops back to the menu below.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows what a purchase or a rewarded video granted, then closes back to the shop.
/// </summary>
public class PurchasedUI : BaseMenuUI
{
    [SerializeField] private Text _title;
    [SerializeField] private Text _rewards;

    public override MenuType Type => MenuType.Purchase;

    public static void Change(RewardResult result)
    {
        MenuManagerUI.Instance.PushMenu(MenuType.Purchase, result);
    }

    protected override IEnumerator OnEnter(StackOperation operation, BaseMenuUI fromMenu, params object[] data)
    {
        // Missing data, or data that is not a RewardResult, becomes null here.
        var result = data.Length > 0 ? data[0] as RewardResult : null;
        var format = Localization.GetString("text_reward_item");
        var lines = RewardsUtils.DecompositeResults<ResourceRewardResult>(result)
            .Select(r => string.Format(format, Localization.GetString("resource_" + r.Type.ToString().ToLower()), r.Amount));

        Localization.LocalizeText(_title, "title_purchased");
        _rewards.text = string.Join("\n", lines);

        Anim.enabled = true;
        yield return PlayAnimation("Purchase_open");
    }

    protected override IEnumerator OnExit(StackOperation operation, BaseMenuUI toMenu)
    {
        yield return PlayAnimation("Purchase_close");
        Anim.enabled = false;
    }

    public void OkPressed()
    {
        // Input is turned off before the pop is queued.
        SetInteractibleUI(false);
        MenuManagerUI.Instance.PopMenu();
    }
}
