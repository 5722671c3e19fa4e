/// <summary>
/// Passes text through unchanged in both directions, so stored data stays readable.
/// </summary>
public class EmptyDataProtector : IDataProtector
{
	public string Protect(string input)
	{
		return input;
	}

	public string Unprotect(string input)
	{
		return input;
	}
}
