/// <summary>
/// Turns a string into a protected form and back again.
/// </summary>
public interface IDataProtector
{
	string Protect(string input);
	string Unprotect(string input);
}
