/// <summary>
/// Message carrying a Resource key together with a long value.
/// </summary>
public class ResourceChangedMessage
{
	public Resource Resource { get; private set; }
	public long Value { get; private set; }

	public ResourceChangedMessage(Resource resource, long value)
	{
		Resource = resource;
		Value = value;
	}
}
