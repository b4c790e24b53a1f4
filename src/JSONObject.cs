/*
 * Wraps a System.Text.Json element and reads keys leniently: a number or a numeric string both
 * count, and JSON null is treated as missing. Each list getter builds a new list on every call.
 */
using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// Read-only view of one JSON value from the server or a table. A getter for a missing key, or a
/// key of another kind, gives its default (null for objects and lists).
/// </summary>
public class JSONObject
{
	JsonElement m_json;

	public JSONObject(JsonElement json)
	{
		m_json = json;
	}

	public static JSONObject Parse(string text)
	{
		using (JsonDocument doc = JsonDocument.Parse(text))
			return new JSONObject(doc.RootElement.Clone());
	}

	bool TryGet(string key, out JsonElement value)
	{
		value = default(JsonElement);
		// A value that is not an object, such as an array or a number, has no keys, so every
		// getter falls back to its default.
		return m_json.ValueKind == JsonValueKind.Object && m_json.TryGetProperty(key, out value) && value.ValueKind != JsonValueKind.Null;
	}

	/// <summary>
	/// The value under key, or null when it is missing or null.
	/// </summary>
	public object Get(string key)
	{
		JsonElement value;
		return TryGet(key, out value) ? new JSONObject(value) : null;
	}

	public int GetInt(string key, int defaultValue = 0)
	{
		JsonElement value;
		if (!TryGet(key, out value))
			return defaultValue;
		if (value.ValueKind == JsonValueKind.Number)
			return value.TryGetInt32(out int i) ? i : (int)value.GetDouble();
		int parsed;
		// "12" gives 12. "1.5", "abc", true or an object give defaultValue.
		return value.ValueKind == JsonValueKind.String && int.TryParse(value.GetString(), out parsed) ? parsed : defaultValue;
	}

	public float GetFloat(string key, float defaultValue = 0f)
	{
		JsonElement value;
		if (!TryGet(key, out value))
			return defaultValue;
		float parsed;
		if (value.ValueKind == JsonValueKind.Number)
			return (float)value.GetDouble();
		// The invariant culture makes "1.5" parse the same under any system locale.
		return value.ValueKind == JsonValueKind.String && float.TryParse(value.GetString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out parsed) ? parsed : defaultValue;
	}

	public bool GetBoolean(string key, bool defaultValue = false)
	{
		JsonElement value;
		if (!TryGet(key, out value))
			return defaultValue;
		if (value.ValueKind == JsonValueKind.True || value.ValueKind == JsonValueKind.False)
			return value.GetBoolean();
		if (value.ValueKind == JsonValueKind.Number)
			return value.GetDouble() != 0;
		// Any non-zero number is true. Only the exact string "true" is true, so "True" or "1" give
		// false rather than defaultValue.
		return value.ValueKind == JsonValueKind.String ? value.GetString() == "true" : defaultValue;
	}

	public string GetString(string key, string defaultValue = null)
	{
		JsonElement value;
		if (!TryGet(key, out value))
			return defaultValue;
		// A value that is not a string comes back as its raw JSON text: 5 gives "5", and an object
		// gives its JSON.
		return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
	}

	public JSONObject GetJSONObject(string key)
	{
		JsonElement value;
		return TryGet(key, out value) && value.ValueKind == JsonValueKind.Object ? new JSONObject(value) : null;
	}

	public List<JSONObject> GetJSONList(string key)
	{
		JsonElement value;
		if (!TryGet(key, out value) || value.ValueKind != JsonValueKind.Array)
			return null;
		var list = new List<JSONObject>();
		foreach (JsonElement e in value.EnumerateArray())
			list.Add(new JSONObject(e));
		return list;
	}

	public List<int> GetIntList(string key)
	{
		JsonElement value;
		if (!TryGet(key, out value) || value.ValueKind != JsonValueKind.Array)
			return null;
		var list = new List<int>();
		foreach (JsonElement e in value.EnumerateArray())
			list.Add(e.ValueKind == JsonValueKind.Number ? (int)e.GetDouble() : int.Parse(e.GetString()));
		return list;
	}

	/// <summary>
	/// The strings under key; null unless it is a list of strings.
	/// </summary>
	public List<string> GetStringList(string key)
	{
		JsonElement value;
		if (!TryGet(key, out value) || value.ValueKind != JsonValueKind.Array)
			return null;
		var list = new List<string>();
		foreach (JsonElement e in value.EnumerateArray())
		{
			if (e.ValueKind != JsonValueKind.String)
				return null;
			list.Add(e.GetString());
		}
		return list;
	}

	public override string ToString()
	{
		// The wrapped value's JSON text exactly as it appeared in the source.
		return m_json.GetRawText();
	}
}
