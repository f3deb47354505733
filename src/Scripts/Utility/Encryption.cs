/*
 * Provides lower-case hex digests through MD5 and Hex, and AES string encryption. EncryptString
 * and DecryptString each call Create, which derives the same key and IV every time, so each one
 * can read what the other produced.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class Encryption
{
	public static readonly string Key = "t0S9kQ4mZ7rW2xV8bN5cL1dF6gH3jP0e";

	public static string MD5(string text)
	{
		return Hex(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text)));
	}

	public static string Hex(byte[] bytes)
	{
		// Convert.ToHexString gives upper case, so it is lowered here; for example, the bytes 0xAB
		// 0x01 give ab01.
		return Convert.ToHexString(bytes).ToLowerInvariant();
	}

	// AES-256 (CBC) under Key; the result is one line of base64, as the local data cache stores it.
	public static string EncryptString(string text)
	{
		using (Aes aes = Create())
		{
			byte[] plain = Encoding.UTF8.GetBytes(text);
			return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
		}
	}

	public static string DecryptString(string text)
	{
		using (Aes aes = Create())
		{
			byte[] cipher = Convert.FromBase64String(text);
			return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length));
		}
	}

	static Aes Create()
	{
		Aes aes = Aes.Create();
		aes.Key = Encoding.ASCII.GetBytes(Key);
		// The IV is the MD5 of the key bytes, which is 16 bytes, the block size AES needs.
		aes.IV = System.Security.Cryptography.MD5.HashData(aes.Key);
		return aes;
	}
}
