/// <summary>
/// Menu kinds; each name is also a prefab name under Resources/Menus.
/// </summary>
public enum MenuType
{
    Settings,
    Shop,
    Purchase,
    Rate,
    Quit,
    Terms,
    Language,
    Tutorial,
    GunsCollection,
    NewGame,
    Deadlock,
}
