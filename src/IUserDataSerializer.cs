/// <summary>
/// Loads and stores the player's UserData in some storage.
/// </summary>
public interface IUserDataSerializer
{
	UserData Deserialize();
	void Serialize(UserData userData);
}
