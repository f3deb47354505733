// Stand-in for the MiniJSON encoder (Hashtable / list / value to JSON text), handing on to Newtonsoft.Json.
using Newtonsoft.Json;

public class MiniJSON
{
	public static string jsonEncode(object json)
	{
		return JsonConvert.SerializeObject(json);
	}
}
