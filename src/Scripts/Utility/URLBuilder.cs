using System;
using System.Collections.Generic;
using System.Linq;

public class URLBuilder
{
	// "k1=v1&k2=v2" with keys in ordinal order (so a hash over it is stable), escaped; "?" first if asked.
	public static string BuildQuery(Dictionary<string, object> parameters, bool questionMark)
	{
		string query = string.Join("&", parameters.OrderBy(p => p.Key, StringComparer.Ordinal)
			.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value == null ? string.Empty : p.Value.ToString())));
		return questionMark ? "?" + query : query;
	}
}
