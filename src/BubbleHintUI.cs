/*
 * Shows a hint bubble of up to three localized texts and hides it on TapPressed or, when
 * closeByTap was set, on a mouse press or touch start in a later frame. Show goes through the
 * singleton instance. ShowBubble records the frame the bubble opened in, and Update checks against
 * that frame before it looks at input. An empty or null key blanks its text instead of looking it
 * up, so one bubble can leave out its title or prompt.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A hint bubble of localized texts over the screen, closed by a tap (when allowed) or its button.
/// </summary>
public class BubbleHintUI : MonoSingleton<BubbleHintUI>
{
    [SerializeField] private Text _title;
    [SerializeField] private Text _text;
    [SerializeField] private Text _tapText;

    private bool _closeByTap;
    private int _shownFrame;

    public bool IsShown { get; private set; }

    public static void Show(string title, string text, string tapText, BubbleType type, bool closeByTap)
    {
        Instance.ShowBubble(title, text, tapText, closeByTap);
    }

    public void TapPressed()
    {
        SetShown(false);
    }

    private void ShowBubble(string title, string text, string tapText, bool closeByTap)
    {
        SetText(_title, title);
        SetText(_text, text);
        // With tap closing off, the tap prompt is blanked, so no prompt shows.
        SetText(_tapText, closeByTap ? tapText : "");

        _closeByTap = closeByTap;
        // The tap that opened the bubble must not close it.
        _shownFrame = Time.frameCount;
        SetShown(true);
    }

    private void SetShown(bool shown)
    {
        IsShown = shown;
        _title.gameObject.SetActive(shown);
        _text.gameObject.SetActive(shown);
        _tapText.gameObject.SetActive(shown);
    }

    private static void SetText(Text field, string key)
    {
        if (string.IsNullOrEmpty(key))
            field.text = "";
        else
            Localization.LocalizeText(field, key);
    }

    private void Update()
    {
        if (!IsShown || !_closeByTap || Time.frameCount == _shownFrame)
            return;

        // A left mouse press or a first touch in its Began phase counts as a tap.
        bool tap = Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began);
        if (tap)
            TapPressed();
    }
}
