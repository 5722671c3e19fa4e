/*
 * A menu that lists, for each level from 1 up to the settings' level count, the player's top grade
 * beside that level's maximum grade. The list is built into one text through a localized format
 * string whose arguments are the level, the top grade and the maximum grade. On entry the menu
 * enables its animation and plays the open animation; on exit it plays the close animation and
 * then disables it.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The best grade reached in each level, one line a level.
/// </summary>
public class GunsCollectionUI : BaseMenuUI
{
    [SerializeField] private Text _title;
    [SerializeField] private Text _levels;

    public override MenuType Type => MenuType.GunsCollection;

    protected override IEnumerator OnEnter(StackOperation operation, BaseMenuUI fromMenu, params object[] data)
    {
        var settings = GameSettings.Instance;
        var userData = GameApp.Instance.UserData;
        var format = Localization.GetString("text_collection_level");
        var text = new StringBuilder();

        for (int level = 1; level <= settings.GetLevelsCount(); level++)
        {
            // Lines are separated, not terminated, so the text has no trailing newline.
            if (level > 1)
                text.Append('\n');
            text.AppendFormat(format, level, userData.GetLevelTopGrade(level), settings.GetTileMaxGrade(level));
        }

        Localization.LocalizeText(_title, "title_collection");
        _levels.text = text.ToString();

        Anim.enabled = true;
        yield return PlayAnimation("Collection_open");
    }

    protected override IEnumerator OnExit(StackOperation operation, BaseMenuUI toMenu)
    {
        yield return PlayAnimation("Collection_close");
        Anim.enabled = false;
    }

    public void ClosePressed()
    {
        // The buttons go off at once, before the pop, so a further press does nothing while the
        // menu closes.
        SetInteractibleUI(false);
        MenuManagerUI.Instance.PopMenu();
    }
}
