/// <summary>
/// Announces the language the game switched to; set once at construction.
/// </summary>
public class LanguageChangedMessage
{
	public GameLanguage Language { get; private set; }

	public LanguageChangedMessage(GameLanguage language)
	{
		Language = language;
	}
}
