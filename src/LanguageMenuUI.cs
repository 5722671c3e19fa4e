/*
 * A menu of language choices. On entry it shows its title and the current language, looked up by a
 * key built from the language name in lower case, and plays its open animation. A choice turns the
 * buttons off, sets Localization.Language and pops the menu; its exit plays the close animation
 * and then disables the animation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Language choice, pushed over the settings menu; a choice sets the language and goes back.
/// </summary>
public class LanguageMenuUI : BaseMenuUI
{
    [SerializeField] private Text _title;
    [SerializeField] private Text _current;

    public override MenuType Type => MenuType.Language;

    protected override IEnumerator OnEnter(StackOperation operation, BaseMenuUI fromMenu, params object[] data)
    {
        Localization.LocalizeText(_title, "title_language");
        // For example, English gives the key lang_english.
        Localization.LocalizeText(_current, $"lang_{Localization.Language}".ToLower());

        Anim.enabled = true;
        yield return PlayAnimation("Language_open");
    }

    protected override IEnumerator OnExit(StackOperation operation, BaseMenuUI toMenu)
    {
        yield return PlayAnimation("Language_close");
        Anim.enabled = false;
    }

    public void EnglishPressed()
    {
        Select(GameLanguage.English);
    }

    public void SpanishPressed()
    {
        Select(GameLanguage.Spanish);
    }

    private void Select(GameLanguage language)
    {
        SetInteractibleUI(false);

        Localization.Language = language;
        MenuManagerUI.Instance.PopMenu();
    }
}
