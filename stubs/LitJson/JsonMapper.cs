// Replacement of LitJson's JsonMapper (LitJson is not served here): text to JsonData or plain objects (public fields/properties, arrays, lists, dictionaries) and back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace LitJson
{
    public static class JsonMapper
    {
        public static JsonData ToObject(string json)
        {
            return JsonData.Parse(json);
        }

        public static T ToObject<T>(string json)
        {
            return (T)ConvertTo(JsonData.Parse(json), typeof(T));
        }

        public static string ToJson(object obj)
        {
            StringBuilder sb = new StringBuilder();
            Write(sb, obj, 0);
            return sb.ToString();
        }

        static object ConvertTo(JsonData data, Type t)
        {
            if (t == typeof(JsonData)) return data;
            Type underlying = Nullable.GetUnderlyingType(t);
            if (data == null) return t.IsValueType && underlying == null ? Activator.CreateInstance(t) : null;
            if (underlying != null) t = underlying;
            JsonType jt = data.GetJsonType();
            bool scalar = jt != JsonType.Object && jt != JsonType.Array && jt != JsonType.None;
            if (t == typeof(object)) return scalar ? data.ScalarValue() : data;
            if (t.IsEnum)
            {
                if (jt == JsonType.String) return Enum.Parse(t, (string)data, true);
                return Enum.ToObject(t, Convert.ToInt64(data.ScalarValue(), CultureInfo.InvariantCulture));
            }
            if (t == typeof(string))
            {
                if (!scalar) throw new InvalidCastException("Can't assign a JSON " + jt + " to a string");
                return data.ToString();
            }
            if (t.IsPrimitive || t == typeof(decimal))
            {
                if (!scalar) throw new InvalidCastException("Can't assign a JSON " + jt + " to " + t.Name);
                return Convert.ChangeType(data.ScalarValue(), t, CultureInfo.InvariantCulture);
            }
            if (t.IsArray)
            {
                if (jt != JsonType.Array) throw new InvalidCastException("Can't assign a JSON " + jt + " to " + t.Name);
                Type elem = t.GetElementType();
                Array arr = Array.CreateInstance(elem, data.Count);
                for (int i = 0; i < data.Count; i++) arr.SetValue(ConvertTo(data[i], elem), i);
                return arr;
            }
            if (t.IsGenericType && typeof(IDictionary).IsAssignableFrom(t))
            {
                if (jt != JsonType.Object) throw new InvalidCastException("Can't assign a JSON " + jt + " to " + t.Name);
                Type valueType = t.GetGenericArguments()[1];
                IDictionary dict = (IDictionary)Activator.CreateInstance(t);
                foreach (string key in data.Keys) dict[key] = ConvertTo(data[key], valueType);
                return dict;
            }
            if (t.IsGenericType && typeof(IList).IsAssignableFrom(t))
            {
                if (jt != JsonType.Array) throw new InvalidCastException("Can't assign a JSON " + jt + " to " + t.Name);
                Type elem = t.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(t);
                for (int i = 0; i < data.Count; i++) list.Add(ConvertTo(data[i], elem));
                return list;
            }
            if (jt != JsonType.Object) throw new InvalidCastException("Can't assign a JSON " + jt + " to " + t.Name);
            object result = Activator.CreateInstance(t, true);
            foreach (string key in data.Keys)
            {
                FieldInfo f = t.GetField(key, BindingFlags.Public | BindingFlags.Instance);
                if (f != null && !f.IsInitOnly) { f.SetValue(result, ConvertTo(data[key], f.FieldType)); continue; }
                PropertyInfo p = t.GetProperty(key, BindingFlags.Public | BindingFlags.Instance);
                if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0) p.SetValue(result, ConvertTo(data[key], p.PropertyType), null);
            }
            return result;
        }

        static void Write(StringBuilder sb, object obj, int depth)
        {
            if (depth > 100) throw new InvalidOperationException("Max allowed object depth reached while trying to export from type " + obj.GetType());
            if (obj == null) { sb.Append("null"); return; }
            JsonData data = obj as JsonData;
            if (data != null) { JsonData.Write(sb, data); return; }
            if (obj is string || obj is char) { JsonText.WriteString(sb, obj.ToString()); return; }
            if (obj is bool) { sb.Append((bool)obj ? "true" : "false"); return; }
            if (obj is Enum) { sb.Append(Convert.ToInt64(obj, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)); return; }
            if (obj is double || obj is float) { sb.Append(JsonText.FormatDouble(Convert.ToDouble(obj, CultureInfo.InvariantCulture))); return; }
            if (obj.GetType().IsPrimitive || obj is decimal) { sb.Append(Convert.ToString(obj, CultureInfo.InvariantCulture)); return; }
            IDictionary dict = obj as IDictionary;
            if (dict != null)
            {
                sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry e in dict)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    JsonText.WriteString(sb, Convert.ToString(e.Key, CultureInfo.InvariantCulture));
                    sb.Append(':');
                    Write(sb, e.Value, depth + 1);
                }
                sb.Append('}');
                return;
            }
            IEnumerable items = obj as IEnumerable;
            if (items != null)
            {
                sb.Append('[');
                bool first = true;
                foreach (object item in items)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    Write(sb, item, depth + 1);
                }
                sb.Append(']');
                return;
            }
            sb.Append('{');
            bool firstMember = true;
            Type t = obj.GetType();
            foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                WriteMember(sb, f.Name, f.GetValue(obj), firstMember, depth);
                firstMember = false;
            }
            foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanRead || p.GetIndexParameters().Length > 0) continue;
                WriteMember(sb, p.Name, p.GetValue(obj, null), firstMember, depth);
                firstMember = false;
            }
            sb.Append('}');
        }

        static void WriteMember(StringBuilder sb, string name, object value, bool first, int depth)
        {
            if (!first) sb.Append(',');
            JsonText.WriteString(sb, name);
            sb.Append(':');
            Write(sb, value, depth + 1);
        }
    }
}
