// Stand-in for MiniJSON, the small outside JSON library that the game decodes its server replies and saved
// settings with. Not that library: the parsing is handed on to System.Text.Json, and the result is given in
// the types that the callers cast it to (ServerHandler.ServerParseData and Vars2Table, KingProperties.Load,
// World.ShowScreenWithTag): an object is a Dictionary<string, object> (keys in the order of the text), an
// array an ArrayList, a string a string, true/false a bool, null a null, a whole number that fits an int a
// boxed int (the callers unbox it with (int)), a larger whole number a long, any other number a double.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

public static class MiniJSON
{
	private static readonly JsonDocumentOptions m_Options = new JsonDocumentOptions
	{
		AllowTrailingCommas = true,
		CommentHandling = JsonCommentHandling.Skip
	};

	/// <summary>
	/// Decodes one JSON text. Text that is not JSON throws a JsonException that names the place.
	/// </summary>
	public static object JsonDecode(string json)
	{
		using (JsonDocument document = JsonDocument.Parse(json, m_Options))
		{
			return ToValue(document.RootElement);
		}
	}

	private static object ToValue(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				Dictionary<string, object> table = new Dictionary<string, object>();
				foreach (JsonProperty property in element.EnumerateObject())
				{
					// A key given twice keeps its last value.
					table[property.Name] = ToValue(property.Value);
				}
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList(element.GetArrayLength());
				foreach (JsonElement item in element.EnumerateArray())
				{
					list.Add(ToValue(item));
				}
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			case JsonValueKind.Number:
				return ToNumber(element);
			default:
				return null;
		}
	}

	private static object ToNumber(JsonElement element)
	{
		int whole;
		if (element.TryGetInt32(out whole))
		{
			return whole;
		}
		long wide;
		if (element.TryGetInt64(out wide))
		{
			return wide;
		}
		double real = element.GetDouble();
		// A whole number written with a fraction or an exponent ("5.0", "1e3") is still a whole number.
		if (real == System.Math.Floor(real) && real >= int.MinValue && real <= int.MaxValue)
		{
			return (int)real;
		}
		return real;
	}
}
