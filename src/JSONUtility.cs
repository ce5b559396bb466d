using System.Collections;
using System.Text.Encodings.Web;
using System.Text.Json;

// JSON for the scripts: objects decode as Hashtable, arrays as ArrayList, numbers as double.
public static class JSONUtility
{
	private static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	public static object decode_json(string json)
	{
		try
		{
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				return decode_element(document.RootElement);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	public static string encode_json(object value)
	{
		return JsonSerializer.Serialize(value, s_options);
	}

	private static object decode_element(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty property in element.EnumerateObject())
				{
					table[property.Name] = decode_element(property.Value);
				}
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in element.EnumerateArray())
				{
					list.Add(decode_element(item));
				}
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}
}
