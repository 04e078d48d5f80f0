/*
 * Converts text to Base64 of its UTF-8 bytes and back, so DecryptString returns exactly what
 * EncryptString was given; IMResponeFriend stores saved message lines in this form.
 */
using System;
using System.Text;
using System.Security.Cryptography;

public static class Encrypt
{
	public static string EncryptString(string plainText)
	{
		byte [] hex = Encoding.UTF8.GetBytes(plainText);
		return Convert.ToBase64String(hex);
	}

	public static string DecryptString(string cipherText)
	{
		byte [] plainTextBytes = Convert.FromBase64String(cipherText);
		return Encoding.UTF8.GetString(plainTextBytes);
	}	
}
