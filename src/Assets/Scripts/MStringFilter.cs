using System.Text;

public class MStringFilter
{
	// Drops emoji: characters outside the basic plane (surrogate pairs), the symbol and dingbat blocks,
	// and the joiner / variation selector that glue emoji together.
	public static string filterEmoji(string str)
	{
		StringBuilder sb = new StringBuilder(str.Length);
		foreach (char c in str)
		{
			if (char.IsSurrogate(c) || (c >= '\u2600' && c <= '\u27BF') || c == '\u200D' || c == '\uFE0F') continue;
			sb.Append(c);
		}
		return sb.ToString();
	}
}
