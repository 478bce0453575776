// Stand-in of the Boomlagoon.JSON plug-in, on System.Text.Json: not the real plug-in.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Boomlagoon.JSON
{
	public class JSONValue
	{
		internal readonly JsonElement element;
		internal JSONValue(JsonElement element) { this.element = element; }
		/// <summary>
		/// A value here can only be read as an object through Obj; Boomlagoon's JSONValue also
		/// offers Str, Number, Boolean and Array.
		/// </summary>
		public JSONObject Obj => element.ValueKind == JsonValueKind.Object ? new JSONObject(element) : null;
	}

	public class JSONArray : IEnumerable<JSONValue>
	{
		readonly List<JSONValue> values;
		internal JSONArray(JsonElement element) { values = element.EnumerateArray().Select(e => new JSONValue(e)).ToList(); }
		public int Length => values.Count;
		public JSONValue this[int index] => values[index];
		public IEnumerator<JSONValue> GetEnumerator() => values.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class JSONObject
	{
		readonly JsonElement element;

		public JSONObject() { element = JsonDocument.Parse("{}").RootElement; }
		internal JSONObject(JsonElement element) { this.element = element; }

		/// <summary>Null when the text is not a JSON object.</summary>
		public static JSONObject Parse(string text)
		{
			try
			{
				JsonElement root = JsonDocument.Parse(text).RootElement;
				return root.ValueKind == JsonValueKind.Object ? new JSONObject(root) : null;
			}
			catch (JsonException)
			{
				return null;
			}
		}

		JsonElement? Get(string key) => element.TryGetProperty(key, out JsonElement v) ? v : (JsonElement?)null;

		/// <summary>A string value; null for a missing key or another kind of value.</summary>
		public string GetString(string key) => Get(key) is JsonElement v && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

		public bool GetBoolean(string key) => Get(key) is JsonElement v && v.ValueKind == JsonValueKind.True;

		public JSONArray GetArray(string key) => Get(key) is JsonElement v && v.ValueKind == JsonValueKind.Array ? new JSONArray(v) : null;
	}
}
