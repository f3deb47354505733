/// <summary>
/// Reads values from strings, mostly items of a split string array. It falls back to the given
/// default when the index is past the end or the text does not parse.
/// </summary>
public class MParser
{
	public static int ParseToInt(ref string value, int defaultValue)
	{
		int result;
		// Null or non-numeric text such as "12a" gives defaultValue.
		return int.TryParse(value, out result) ? result : defaultValue;
	}

	public static string ParseToString(ref string value, string defaultValue)
	{
		return string.IsNullOrEmpty(value) ? defaultValue : value;
	}

	public static int ArrayItemParseToInt(ref string[] values, int index, int defaultValue)
	{
		return index < values.Length ? ParseToInt(ref values[index], defaultValue) : defaultValue;
	}

	public static string ArrayItemParseToString(ref string[] values, int index, string defaultValue)
	{
		return index < values.Length ? ParseToString(ref values[index], defaultValue) : defaultValue;
	}

	// "1"/"0" as the server sends them, or "true"/"false".
	public static bool ArrayItemParseToBool(ref string[] values, int index, bool defaultValue)
	{
		if (index >= values.Length || string.IsNullOrEmpty(values[index])) return defaultValue;
		int number;
		bool flag;
		// Any non-zero number, such as "2", is true; text that is neither a number nor true/false,
		// such as "yes", gives defaultValue.
		if (int.TryParse(values[index], out number)) return number != 0;
		return bool.TryParse(values[index], out flag) ? flag : defaultValue;
	}
}
