/// <summary>
/// Sent by UserData's setters with the changed property's name and the UserData itself.
/// </summary>
public class UserDataPropertyChanged
{
	public string Name { get; private set; }
	public UserData Data { get; private set; }

	public UserDataPropertyChanged(string name, UserData data)
	{
		Name = name;
		Data = data;
	}
}
