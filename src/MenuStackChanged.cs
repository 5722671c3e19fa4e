/// <summary>
/// Empty message sent by MenuManagerUI each time its stack list changes.
/// </summary>
public class MenuStackChanged
{
}
