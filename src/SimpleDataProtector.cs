/*
 * Obscures text by XORing each character code with a fixed key and Base64-encoding the UTF-8
 * bytes; Unprotect reverses both steps.
 */
using System;
using System.Text;
using UnityEngine;

public class SimpleDataProtector : IDataProtector
{
	public const int Key = 321;

	public string Protect(string input)
	{
		string processed = Process(input, Key);
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(processed));
	}

	public string Unprotect(string input)
	{
		try
		{
			byte[] bytes = Convert.FromBase64String(input);
			string decoded = Encoding.UTF8.GetString(bytes);
			return Process(decoded, Key);
		}
		catch (Exception exception)
		{
			// Invalid Base64 is logged and yields null, which callers treat as no data.
			Debug.LogException(exception);
			return null;
		}
	}

	private string Process(string input, int key)
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < input.Length; i++)
		{
			char c = input[i];
			int code = Convert.ToInt32(c);
			// XOR with the same key is its own inverse: 'A' (65) ^ 321 = 256, and 256 ^ 321 = 65.
			code ^= key;
			char value = char.ConvertFromUtf32(code)[0];
			stringBuilder.Append(value);
		}
		return stringBuilder.ToString();
	}
}
