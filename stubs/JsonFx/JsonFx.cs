// Stand-in for JsonFx.Json's JsonReader and JsonWriter: hands the JSON on to Newtonsoft.Json, keeping JsonFx's ways (public fields, enums by name, nulls skipped on reading).
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace JsonFx.Json
{
	public class JsonReader
	{
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			NullValueHandling = NullValueHandling.Ignore,
			Converters = { new StringEnumConverter() }
		};

		public static T Deserialize<T>(string value)
		{
			return JsonConvert.DeserializeObject<T>(value, settings);
		}
	}

	public class JsonWriter
	{
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			Converters = { new StringEnumConverter() }
		};

		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, settings);
		}
	}
}
