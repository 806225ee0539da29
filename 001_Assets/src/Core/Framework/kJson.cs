using System;
using System.Collections;
using System.Globalization;
using LitJson;

// Look-ups in JSON data by "/"-separated paths ("windows/commonUpdateDialog/title"), and conversions of its values.
public static partial class kJson {
	// The JSON text of a data file or an answer: without a byte order mark or anything before the first { or [ and after the last } or ].
	public static string CleanJsonDataString(string text) {
		if (text == null) return string.Empty;
		int start = text.IndexOfAny(new[] { '{', '[' });
		int end = Math.Max(text.LastIndexOf('}'), text.LastIndexOf(']'));
		return start < 0 || end < start ? text.Trim().Trim('\uFEFF') : text.Substring(start, end - start + 1);
	}

	// The value at the path, or null where a step is missing (an object key, or an array index).
	public static JsonData JsonGetData(JsonData data, string path) {
		foreach (string key in path.Split('/')) {
			if (data == null) return null;
			int index;
			if (data.IsObject) data = ((IDictionary)data).Contains(key) ? data[key] : null;
			else if (data.IsArray && int.TryParse(key, out index) && index >= 0 && index < data.Count) data = data[index];
			else return null;
		}
		return data;
	}

	public static bool JsonContainsKey(JsonData data, string path) {
		return JsonGetData(data, path) != null;
	}

	public static string JsonToString(JsonData data) {
		return data == null ? string.Empty : data.ToString();
	}

	public static int JsonToInt(JsonData data) {
		if (data == null) return 0;
		double value;
		return double.TryParse(data.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? (int)value : 0;
	}

	public static bool JsonToBoolean(JsonData data) {
		if (data == null) return false;
		if (data.IsBoolean) return (bool)data;
		string text = data.ToString().Trim().ToLowerInvariant();
		return text == "true" || text == "1" || text == "yes";
	}
}
