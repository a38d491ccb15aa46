using System;
using System.Security.Cryptography;
using System.Text;

public class CCUtils
{
	/// <summary>
	/// The lowercase hex MD5 of the UTF-8 text.
	/// </summary>
	public static string Md5Sum(string text)
	{
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLower();
	}
}
