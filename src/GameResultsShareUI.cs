/*
 * Fills a results card with the localized score, top grade, level and play time, captures it into
 * a texture through GameApp.TakeScreenshot, and writes it as a PNG to a fixed file under
 * persistentDataPath. Show runs this as a coroutine and returns it, so a caller can yield until
 * the file is written. Each call overwrites the previous picture.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A results card that is filled, captured and shared as a picture; with no share sheet here the
/// picture is saved under persistentDataPath.
/// </summary>
public class GameResultsShareUI : MonoSingleton<GameResultsShareUI>
{
    private const string FileName = "share_results.png";

    [SerializeField] private RectTransform _card;
    [SerializeField] private Text _score;
    [SerializeField] private Text _topGrade;
    [SerializeField] private Text _level;
    [SerializeField] private Text _playTime;

    public Coroutine Show(GameResults results)
    {
        return StartCoroutine(ShowCoroutine(results));
    }

    private IEnumerator ShowCoroutine(GameResults results)
    {
        var time = results.PlayTime;
        Localization.LocalizeTextFormat(_score, "share_score", results.TotalScore);
        Localization.LocalizeTextFormat(_topGrade, "share_top_grade", results.MaxGrade);
        Localization.LocalizeTextFormat(_level, "share_level", results.PlayLevel);
        // Minutes are not wrapped at an hour: 3725 seconds shows as 62:05.
        Localization.LocalizeTextFormat(_playTime, "share_time", $"{(int) time.TotalMinutes}:{time.Seconds:00}");

        var texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
        yield return GameApp.Instance.TakeScreenshot(texture, _card);

        var path = Path.Combine(Application.persistentDataPath, FileName);
        File.WriteAllBytes(path, texture.EncodeToPNG());
        Debug.Log("[Share] results picture saved to " + path);
    }
}
