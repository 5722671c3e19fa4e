/// <summary>
/// Pairs a UserData with the isDefault flag; both are fixed at construction.
/// </summary>
public class UserDataLoadMessage
{
	public UserData Data { get; private set; }
	public bool Default { get; private set; }

	public UserDataLoadMessage(UserData data, bool isDefault)
	{
		Data = data;
		Default = isDefault;
	}
}
