using System;
using System.Text;
using UnityEngine;

public class SimpleDataProtector : IDataProtector
{
	public const int Key = 321;

	public string Protect(string input)
	{
		string s = Process(input, 321);
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
	}

	public string Unprotect(string input)
	{
		try
		{
			byte[] bytes = Convert.FromBase64String(input);
			string input2 = Encoding.UTF8.GetString(bytes);
			// The XOR is its own inverse, so the same Process call reverses Protect.
			return Process(input2, 321);
		}
		catch (Exception exception)
		{
			Debug.LogException(exception);
			// Bad base64 returns null, which the serializers treat as no saved data.
			return null;
		}
	}

	private string Process(string input, int key)
	{
		StringBuilder stringBuilder = new StringBuilder();
		string text = input;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			int num = Convert.ToInt32(c);
			num ^= key;
			// Values between 0xD800 and 0xDFFF make ConvertFromUtf32 throw. Only the first char of
			// the result is kept.
			char value = char.ConvertFromUtf32(num)[0];
			stringBuilder.Append(value);
		}
		return stringBuilder.ToString();
	}
}
