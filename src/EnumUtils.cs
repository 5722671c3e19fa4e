using System;

public static class EnumUtils
{
	public static bool TryParse<T>(string text, out T value, bool ignoreCase) where T : struct
	{
		// Numeric text parses to any number, so only named values count.
		return Enum.TryParse(text, ignoreCase, out value) && Enum.IsDefined(typeof(T), value);
	}
}
