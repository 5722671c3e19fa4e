/// <summary>
/// The languages the game can be shown in; English is the default value.
/// </summary>
public enum GameLanguage
{
	English,
	Spanish
}
