using System.Security.Cryptography;
using System.Text;

public class Checksum
{
	// SHA-1 (lower-case hex) of the text followed by the key; API requests carry it as "hash".
	public static string GetHash(string text, string key = "")
	{
		return Encryption.Hex(SHA1.HashData(Encoding.UTF8.GetBytes(text + key)));
	}
}
