// Replacement of LitJson's JsonData (LitJson is not served here): parsing handed on to System.Text.Json; only the members the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace LitJson
{
    public class JsonData : IDictionary, IList
    {
        JsonType type;
        string stringValue;
        int intValue;
        long longValue;
        double doubleValue;
        bool boolValue;
        List<JsonData> list;
        Dictionary<string, JsonData> dict;
        List<string> keys;

        public JsonData() { }
        public JsonData(bool value) { type = JsonType.Boolean; boolValue = value; }
        public JsonData(int value) { type = JsonType.Int; intValue = value; }
        public JsonData(long value) { type = JsonType.Long; longValue = value; }
        public JsonData(double value) { type = JsonType.Double; doubleValue = value; }
        public JsonData(string value) { type = JsonType.String; stringValue = value; }

        public JsonData(object value)
        {
            if (value is bool) { type = JsonType.Boolean; boolValue = (bool)value; }
            else if (value is int) { type = JsonType.Int; intValue = (int)value; }
            else if (value is long) { type = JsonType.Long; longValue = (long)value; }
            else if (value is double || value is float || value is decimal) { type = JsonType.Double; doubleValue = Convert.ToDouble(value, CultureInfo.InvariantCulture); }
            else if (value is short || value is byte || value is sbyte || value is ushort) { type = JsonType.Int; intValue = Convert.ToInt32(value, CultureInfo.InvariantCulture); }
            else if (value is uint || value is ulong) { type = JsonType.Long; longValue = Convert.ToInt64(value, CultureInfo.InvariantCulture); }
            else if (value is string || value is char) { type = JsonType.String; stringValue = value.ToString(); }
            else throw new ArgumentException("Unable to wrap " + (value == null ? "null" : value.GetType().Name) + " with JsonData");
        }

        public bool IsObject { get { return type == JsonType.Object; } }
        public bool IsArray { get { return type == JsonType.Array; } }
        public bool IsBoolean { get { return type == JsonType.Boolean; } }

        public JsonType GetJsonType() { return type; }

        public void SetJsonType(JsonType newType)
        {
            if (type == newType) return;
            type = newType;
            list = null; dict = null; keys = null;
            stringValue = null; intValue = 0; longValue = 0; doubleValue = 0; boolValue = false;
            if (newType == JsonType.Object) { dict = new Dictionary<string, JsonData>(); keys = new List<string>(); }
            else if (newType == JsonType.Array) list = new List<JsonData>();
            else if (newType == JsonType.String) stringValue = string.Empty;
        }

        void EnsureObject()
        {
            if (type == JsonType.Object) return;
            if (type != JsonType.None) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
            SetJsonType(JsonType.Object);
        }

        void EnsureArray()
        {
            if (type == JsonType.Array) return;
            if (type != JsonType.None) throw new InvalidOperationException("Instance of JsonData is not a list");
            SetJsonType(JsonType.Array);
        }

        void EnsureCollection()
        {
            if (type != JsonType.Object && type != JsonType.Array)
                throw new InvalidOperationException("The JsonData instance has to be initialized first");
        }

        static JsonData Wrap(object value)
        {
            if (value == null) return null;
            JsonData d = value as JsonData;
            return d ?? new JsonData(value);
        }

        public int Count
        {
            get { EnsureCollection(); return type == JsonType.Array ? list.Count : dict.Count; }
        }

        public ICollection<string> Keys
        {
            get { EnsureObject(); return new List<string>(keys); }
        }

        public JsonData this[string name]
        {
            get { EnsureObject(); return dict[name]; }
            set
            {
                EnsureObject();
                if (!dict.ContainsKey(name)) keys.Add(name);
                dict[name] = value;
            }
        }

        public JsonData this[int index]
        {
            get
            {
                if (type == JsonType.Object) return dict[keys[index]];
                EnsureArray();
                return list[index];
            }
            set
            {
                if (type == JsonType.Object) { dict[keys[index]] = value; return; }
                EnsureArray();
                list[index] = value;
            }
        }

        public int Add(object value)
        {
            EnsureArray();
            list.Add(Wrap(value));
            return list.Count - 1;
        }

        public void Clear()
        {
            if (type == JsonType.Object) { dict.Clear(); keys.Clear(); }
            else if (type == JsonType.Array) list.Clear();
        }

        public static implicit operator JsonData(bool value) { return new JsonData(value); }
        public static implicit operator JsonData(int value) { return new JsonData(value); }
        public static implicit operator JsonData(long value) { return new JsonData(value); }
        public static implicit operator JsonData(double value) { return new JsonData(value); }
        public static implicit operator JsonData(string value) { return value == null ? null : new JsonData(value); }

        public static explicit operator string(JsonData data)
        {
            if (data == null) return null;
            if (data.type != JsonType.String) throw new InvalidCastException("Instance of JsonData doesn't hold a string");
            return data.stringValue;
        }

        public static explicit operator bool(JsonData data)
        {
            if (data.type != JsonType.Boolean) throw new InvalidCastException("Instance of JsonData doesn't hold a boolean");
            return data.boolValue;
        }

        public static explicit operator int(JsonData data)
        {
            if (data.type == JsonType.Int) return data.intValue;
            if (data.type == JsonType.Long) return checked((int)data.longValue);
            if (data.type == JsonType.Double && Math.Floor(data.doubleValue) == data.doubleValue) return checked((int)data.doubleValue);
            throw new InvalidCastException("Instance of JsonData doesn't hold an int");
        }

        public static explicit operator long(JsonData data)
        {
            if (data.type == JsonType.Long) return data.longValue;
            if (data.type == JsonType.Int) return data.intValue;
            if (data.type == JsonType.Double && Math.Floor(data.doubleValue) == data.doubleValue) return checked((long)data.doubleValue);
            throw new InvalidCastException("Instance of JsonData doesn't hold a long");
        }

        public static explicit operator double(JsonData data)
        {
            if (data.type == JsonType.Double) return data.doubleValue;
            if (data.type == JsonType.Int) return data.intValue;
            if (data.type == JsonType.Long) return data.longValue;
            throw new InvalidCastException("Instance of JsonData doesn't hold a double");
        }

        internal object ScalarValue()
        {
            switch (type)
            {
                case JsonType.String: return stringValue;
                case JsonType.Int: return intValue;
                case JsonType.Long: return longValue;
                case JsonType.Double: return doubleValue;
                case JsonType.Boolean: return boolValue;
                default: return null;
            }
        }

        public override string ToString()
        {
            switch (type)
            {
                case JsonType.String: return stringValue;
                case JsonType.Int: return intValue.ToString(CultureInfo.InvariantCulture);
                case JsonType.Long: return longValue.ToString(CultureInfo.InvariantCulture);
                case JsonType.Double: return doubleValue.ToString(CultureInfo.InvariantCulture);
                case JsonType.Boolean: return boolValue.ToString();
                case JsonType.Object: return "JsonData object";
                case JsonType.Array: return "JsonData array";
                default: return "Uninitialized JsonData";
            }
        }

        public string ToJson()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb, this);
            return sb.ToString();
        }

        internal static void Write(StringBuilder sb, JsonData data)
        {
            if (data == null) { sb.Append("null"); return; }
            switch (data.type)
            {
                case JsonType.Object:
                    sb.Append('{');
                    for (int i = 0; i < data.keys.Count; i++)
                    {
                        if (i > 0) sb.Append(',');
                        JsonText.WriteString(sb, data.keys[i]);
                        sb.Append(':');
                        Write(sb, data.dict[data.keys[i]]);
                    }
                    sb.Append('}');
                    break;
                case JsonType.Array:
                    sb.Append('[');
                    for (int i = 0; i < data.list.Count; i++)
                    {
                        if (i > 0) sb.Append(',');
                        Write(sb, data.list[i]);
                    }
                    sb.Append(']');
                    break;
                case JsonType.String: JsonText.WriteString(sb, data.stringValue); break;
                case JsonType.Int: sb.Append(data.intValue.ToString(CultureInfo.InvariantCulture)); break;
                case JsonType.Long: sb.Append(data.longValue.ToString(CultureInfo.InvariantCulture)); break;
                case JsonType.Double: sb.Append(JsonText.FormatDouble(data.doubleValue)); break;
                case JsonType.Boolean: sb.Append(data.boolValue ? "true" : "false"); break;
                default: sb.Append("null"); break;
            }
        }

        internal static JsonData Parse(string json)
        {
            if (json == null) throw new ArgumentNullException("json");
            if (json.Trim().Length == 0) return null;
            JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            using (JsonDocument doc = JsonDocument.Parse(json, options))
                return FromElement(doc.RootElement);
        }

        static JsonData FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JsonData obj = new JsonData();
                    obj.SetJsonType(JsonType.Object);
                    foreach (JsonProperty p in e.EnumerateObject()) obj[p.Name] = FromElement(p.Value);
                    return obj;
                case JsonValueKind.Array:
                    JsonData arr = new JsonData();
                    arr.SetJsonType(JsonType.Array);
                    foreach (JsonElement item in e.EnumerateArray()) arr.list.Add(FromElement(item));
                    return arr;
                case JsonValueKind.String: return new JsonData(e.GetString());
                case JsonValueKind.Number:
                    string raw = e.GetRawText();
                    int i; long l;
                    if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0)
                    {
                        if (int.TryParse(raw, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out i)) return new JsonData(i);
                        if (long.TryParse(raw, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l)) return new JsonData(l);
                    }
                    return new JsonData(double.Parse(raw, NumberStyles.Float, CultureInfo.InvariantCulture));
                case JsonValueKind.True: return new JsonData(true);
                case JsonValueKind.False: return new JsonData(false);
                default: return null;
            }
        }

        IEnumerable<object> Items()
        {
            EnsureCollection();
            if (type == JsonType.Array)
            {
                foreach (JsonData d in list) yield return d;
            }
            else
            {
                foreach (string k in keys) yield return new KeyValuePair<string, JsonData>(k, dict[k]);
            }
        }

        IEnumerator IEnumerable.GetEnumerator() { return Items().GetEnumerator(); }

        void ICollection.CopyTo(Array array, int index)
        {
            foreach (object item in Items()) array.SetValue(item, index++);
        }

        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return this; } }

        bool IDictionary.IsFixedSize { get { return false; } }
        bool IDictionary.IsReadOnly { get { return false; } }
        ICollection IDictionary.Keys { get { EnsureObject(); return new List<string>(keys); } }

        ICollection IDictionary.Values
        {
            get
            {
                EnsureObject();
                List<JsonData> values = new List<JsonData>();
                foreach (string k in keys) values.Add(dict[k]);
                return values;
            }
        }

        object IDictionary.this[object key]
        {
            get { return this[(string)key]; }
            set { this[(string)key] = Wrap(value); }
        }

        void IDictionary.Add(object key, object value)
        {
            EnsureObject();
            string name = (string)key;
            dict.Add(name, Wrap(value));
            keys.Add(name);
        }

        bool IDictionary.Contains(object key)
        {
            EnsureObject();
            string name = key as string;
            return name != null && dict.ContainsKey(name);
        }

        void IDictionary.Clear() { EnsureObject(); Clear(); }

        void IDictionary.Remove(object key)
        {
            EnsureObject();
            string name = key as string;
            if (name != null && dict.Remove(name)) keys.Remove(name);
        }

        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            EnsureObject();
            List<DictionaryEntry> entries = new List<DictionaryEntry>();
            foreach (string k in keys) entries.Add(new DictionaryEntry(k, dict[k]));
            return new EntryEnumerator(entries);
        }

        bool IList.IsFixedSize { get { return false; } }
        bool IList.IsReadOnly { get { return false; } }

        object IList.this[int index]
        {
            get { return this[index]; }
            set { this[index] = Wrap(value); }
        }

        void IList.Clear() { EnsureArray(); Clear(); }
        bool IList.Contains(object value) { return ((IList)this).IndexOf(value) >= 0; }

        int IList.IndexOf(object value)
        {
            EnsureArray();
            JsonData wanted = Wrap(value);
            for (int i = 0; i < list.Count; i++) if (SameValue(list[i], wanted)) return i;
            return -1;
        }

        void IList.Insert(int index, object value) { EnsureArray(); list.Insert(index, Wrap(value)); }

        void IList.Remove(object value)
        {
            int i = ((IList)this).IndexOf(value);
            if (i >= 0) list.RemoveAt(i);
        }

        static bool SameValue(JsonData a, JsonData b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a == null || b == null || a.type != b.type) return false;
            if (a.type == JsonType.Object || a.type == JsonType.Array || a.type == JsonType.None) return false;
            return Equals(a.ScalarValue(), b.ScalarValue());
        }
        void IList.RemoveAt(int index)
        {
            if (type == JsonType.Object) { dict.Remove(keys[index]); keys.RemoveAt(index); return; }
            EnsureArray();
            list.RemoveAt(index);
        }

        class EntryEnumerator : IDictionaryEnumerator
        {
            readonly List<DictionaryEntry> entries;
            int pos = -1;
            public EntryEnumerator(List<DictionaryEntry> entries) { this.entries = entries; }
            public DictionaryEntry Entry { get { return entries[pos]; } }
            public object Key { get { return Entry.Key; } }
            public object Value { get { return Entry.Value; } }
            public object Current { get { return Entry; } }
            public bool MoveNext() { return ++pos < entries.Count; }
            public void Reset() { pos = -1; }
        }
    }

    internal static class JsonText
    {
        public static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        public static string FormatDouble(double d)
        {
            string s = d.ToString("R", CultureInfo.InvariantCulture);
            if (!double.IsNaN(d) && !double.IsInfinity(d) && s.IndexOfAny(new[] { '.', 'E', 'e' }) < 0) s += ".0";
            return s;
        }
    }
}
