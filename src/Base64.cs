using System;
using System.Text;

/// <summary>
/// The game-server packet form (WWWUtil): a request's query is posted as Encode3(query), a reply
/// is Decode(text). Standard Base64 of the UTF-8 bytes.
/// </summary>
public static class Base64
{
	public static string Encode3(string text)
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
	}

	public static string Decode(string text)
	{
		return Encoding.UTF8.GetString(Convert.FromBase64String(text));
	}
}
