// The engine stand-in's view loader (Unity's scenes and prefabs are not available here): builds GameObjects from the plain
// JSON views in the parts' Resources folders, for the start view and for Resources.Load.
// A view object: {"name", "active", "tag", "layer", "position": [x,y,z], "rotation": [euler x,y,z], "scale": [x,y,z],
// "components": [{"type": "Camera", "enabled": true, "<field or property>": value ...}], "children": [...]}.
// A start view: {"objects": [view objects]}. A value for a GameObject/Component field is the path of an object
// ("Root/Child"); for an asset field (Material, Texture2D ...) a resource path or an object of its members; for an event
// (Button.onClick ...) a list of the calls wired to it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Views
    {
        static readonly List<string> roots = new List<string>();

        public static IList<string> Roots
        {
            get
            {
                if (roots.Count == 0)
                {
                    var dir = new DirectoryInfo(AppContext.BaseDirectory);
                    while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "001_Assets"))) dir = dir.Parent;
                    if (dir != null) UseProject(dir.FullName);
                }
                return roots;
            }
        }

        // Every folder named Resources in the project's parts is searched, as Unity merges them.
        public static void UseProject(string projectDir)
        {
            roots.Clear();
            foreach (var part in new[] { "001_Assets", "002_Scripts" })
            {
                var dir = Path.Combine(projectDir, part);
                if (Directory.Exists(dir))
                    roots.AddRange(Directory.GetDirectories(dir, "Resources", SearchOption.AllDirectories).OrderBy(d => d, StringComparer.Ordinal));
            }
        }

        public static string FindFile(string path)
        {
            foreach (var root in Roots)
            {
                var dir = Path.GetDirectoryName(Path.Combine(root, path));
                if (!Directory.Exists(dir)) continue;
                var file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
                if (file != null) return file;
            }
            return null;
        }

        // Builds a start view (a file path or the name of a view in a Resources folder), applies the settings
        // ("Type.member=value": a static member, or that member of every component of the type), then wakes it.
        public static void LoadScene(string view, IEnumerable<string> settings)
        {
            var file = File.Exists(view) ? view : FindFile(view);
            if (file == null) throw new FileNotFoundException("no view " + view);
            var late = new List<Action>();
            PlayerLoop.SuspendMessages();
            try
            {
                using (var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                    foreach (var o in doc.RootElement.GetProperty("objects").EnumerateArray()) Build(o, null, late);
                foreach (var a in late) a();
                foreach (var s in settings ?? new string[0]) ApplySetting(s);
            }
            finally { PlayerLoop.ResumeMessages(); }
        }

        public static void ApplySetting(string setting)
        {
            int eq = setting.IndexOf('='), dot = eq < 0 ? -1 : setting.LastIndexOf('.', eq);
            if (dot < 0) throw new ArgumentException("a setting is Type.member=value: " + setting);
            var type = PlayerLoop.FindType(setting.Substring(0, dot));
            string member = setting.Substring(dot + 1, eq - dot - 1), text = setting.Substring(eq + 1);
            if (type == null) throw new ArgumentException("no type in setting " + setting);
            var targets = new List<object>();
            if (Member(type, member, true) != null) targets.Add(null);
            else targets.AddRange(PlayerLoop.SceneObjects().SelectMany(g => g.components).Where(type.IsInstanceOfType));
            if (targets.Count == 0) PlayerLoop.Write("Warning: setting " + setting + " matched nothing");
            foreach (var target in targets)
            {
                var m = Member(type, member, target == null);
                var valueType = m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
                JsonElement value;
                if (valueType == typeof(string) || valueType.IsEnum) value = JsonDocument.Parse(JsonSerializer.Serialize(text)).RootElement;
                else try { value = JsonDocument.Parse(text).RootElement; } catch (JsonException) { value = JsonDocument.Parse(JsonSerializer.Serialize(text)).RootElement; }
                var late = new List<Action>();
                SetMember(target, type, member, value, late, null);
                foreach (var a in late) a();
            }
        }

        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static void ClearAssets() { assets.Clear(); }

        internal static Object LoadResource(string path, Type type)
        {
            string key = path + "|" + type;
            if (assets.TryGetValue(key, out var cached) && cached) return cached;
            var file = FindFile(path);
            Object result = null;
            if (type == typeof(TextAsset) || (file != null && !file.EndsWith(".json") && type == typeof(Object)))
                result = file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
            else if (file != null && file.EndsWith(".json"))
            {
                using (var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                {
                    var root = doc.RootElement;
                    if (root.TryGetProperty("type", out var assetType) && !root.TryGetProperty("components", out _))
                        result = Asset(PlayerLoop.FindType(assetType.GetString()), root, new List<Action>(), null);
                    else
                    {
                        bool was = PlayerLoop.buildingAsset;
                        PlayerLoop.buildingAsset = true;
                        var late = new List<Action>();
                        try { result = Build(root, null, late); foreach (var a in late) a(); }
                        finally { PlayerLoop.buildingAsset = was; }
                    }
                }
            }
            else if (type != typeof(Object) && type != typeof(GameObject)) result = Blank(type);
            if (result != null && !type.IsInstanceOfType(result)) result = type == typeof(Object) || type == typeof(GameObject) ? null : Blank(type);
            if (result != null && string.IsNullOrEmpty(result.name)) result.name = Path.GetFileName(path);
            assets[key] = result;
            return result;
        }

        // Missing art: a blank placeholder of the asked type.
        internal static Object Blank(Type type)
        {
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(2, 2);
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            if (type == typeof(Material)) return new Material(Shader.Find("Standard"));
            return (Object)Activator.CreateInstance(type, true);
        }

        static Object Asset(Type type, JsonElement e, List<Action> late, GameObject context)
        {
            Object asset = type == typeof(Texture2D) && e.TryGetProperty("width", out var w)
                ? new Texture2D(w.GetInt32(), e.GetProperty("height").GetInt32()) : Blank(type);
            foreach (var p in e.EnumerateObject())
                if (p.Name != "type" && p.Name != "width" && p.Name != "height") SetMember(asset, type, p.Name, p.Value, late, context);
            return asset;
        }

        static GameObject Build(JsonElement e, Transform parent, List<Action> late)
        {
            var go = new GameObject(e.TryGetProperty("name", out var n) ? n.GetString() : "GameObject");
            if (parent != null) go.transform.SetParent(parent, false);
            if (e.TryGetProperty("tag", out var tag)) go.tag = tag.GetString();
            if (e.TryGetProperty("layer", out var layer)) go.layer = layer.GetInt32();
            var context = parent == null ? go : parent.root.gameObject;
            if (e.TryGetProperty("components", out var comps))
                foreach (var c in comps.EnumerateArray())
                {
                    var type = PlayerLoop.FindType(c.GetProperty("type").GetString());
                    if (type == null) throw new ArgumentException("no component type " + c.GetProperty("type").GetString());
                    var comp = typeof(Transform).IsAssignableFrom(type) && go.transform.GetType() == type ? go.transform : go.AddComponent(type);
                    Defaults(comp, 0);
                    foreach (var p in c.EnumerateObject())
                    {
                        if (p.Name == "type") continue;
                        if (p.Name == "enabled" && comp is Behaviour) ((Behaviour)comp).enabled = p.Value.GetBoolean();
                        else SetMember(comp, type, p.Name, p.Value, late, context);
                    }
                }
            if (e.TryGetProperty("position", out var pos)) go.transform.localPosition = (Vector3)Convert(pos, typeof(Vector3), late, context);
            if (e.TryGetProperty("rotation", out var rot)) go.transform.localRotation = (Quaternion)Convert(rot, typeof(Quaternion), late, context);
            if (e.TryGetProperty("scale", out var scale)) go.transform.localScale = (Vector3)Convert(scale, typeof(Vector3), late, context);
            if (e.TryGetProperty("children", out var children))
                foreach (var child in children.EnumerateArray()) Build(child, go.transform, late);
            if (e.TryGetProperty("active", out var active) && !active.GetBoolean()) go.SetActive(false);
            return go;
        }

        // Unity's serializer leaves no serialized string, array, list or serializable class null.
        static void Defaults(object target, int depth)
        {
            if (depth > 5) return;
            for (var t = target.GetType(); t != null && t != typeof(object) && t.Namespace != "UnityEngine" && t.Namespace != "UnityEngine.UI"; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(target) != null) continue;
                    var ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null && ft.Namespace?.StartsWith("System") != true)
                    {
                        var v = Activator.CreateInstance(ft);
                        Defaults(v, depth + 1);
                        f.SetValue(target, v);
                    }
                }
        }

        static MemberInfo Member(Type type, string name, bool isStatic)
        {
            var flags = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, flags);
                if (f != null && !f.IsLiteral) return f;
                var p = t.GetProperty(name, flags);
                if (p != null && p.CanWrite) return p;
            }
            return null;
        }

        static void SetMember(object target, Type type, string name, JsonElement value, List<Action> late, GameObject context)
        {
            var m = Member(type, name, target == null);
            if (m == null) throw new ArgumentException(type.Name + " has no member " + name);
            Action<object> assign = v => { if (m is FieldInfo f) f.SetValue(target, v); else ((PropertyInfo)m).SetValue(target, v); };
            assign(Convert(value, m is FieldInfo fi ? fi.FieldType : ((PropertyInfo)m).PropertyType, late, context, assign));
        }

        static object Convert(JsonElement v, Type t, List<Action> late, GameObject context, Action<object> assign = null)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt32());
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(v.GetDouble(), t);
            if (t == typeof(LitJson.JsonData)) return LitJson.JsonMapper.ToObject(v.GetRawText());
            if (typeof(GameObject) == t || typeof(Component).IsAssignableFrom(t))
            {
                string path = v.GetString();
                late.Add(() => assign?.Invoke(Resolve(path, t, context)));
                return null;
            }
            if (typeof(Events.UnityEventBase).IsAssignableFrom(t) && v.ValueKind == JsonValueKind.Array)
            {
                // A call wired in the editor: [{"target": object path, "type": its component, "method": name, "argument": value}].
                var ev = (Events.UnityEventBase)Activator.CreateInstance(t, true);
                foreach (var call in v.EnumerateArray())
                {
                    string target = call.GetProperty("target").GetString(), method = call.GetProperty("method").GetString();
                    var type = call.TryGetProperty("type", out var ct) ? PlayerLoop.FindType(ct.GetString()) : typeof(GameObject);
                    object argument = call.TryGetProperty("argument", out var arg) ? Convert(arg, typeof(object), late, context) : null;
                    late.Add(() => ev.AddPersistentCall((Object)Resolve(target, type, context), method, argument));
                }
                return ev;
            }
            if (typeof(Object).IsAssignableFrom(t))
                return v.ValueKind == JsonValueKind.String ? Resources.Load(v.GetString(), t) : Asset(t, v, late, context);
            if (v.ValueKind == JsonValueKind.Array)
            {
                var items = v.EnumerateArray().ToList();
                if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    var array = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        int index = i;
                        array.SetValue(Convert(items[i], et, late, context, x => array.SetValue(x, index)), i);
                    }
                    if (t.IsArray) return array;
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (var x in array) list.Add(x);
                    late.Add(() => { for (int i = 0; i < array.Length; i++) list[i] = array.GetValue(i); });
                    return list;
                }
                var numbers = items.Select(x => x.GetSingle()).ToArray();
                if (t == typeof(Quaternion) && numbers.Length == 3) return Quaternion.Euler(numbers[0], numbers[1], numbers[2]);
                if (t == typeof(Color32)) return new Color32((byte)numbers[0], (byte)numbers[1], (byte)numbers[2], (byte)numbers[3]);
                var ctor = t.GetConstructors().First(c => c.GetParameters().Length == numbers.Length && c.GetParameters().All(p => p.ParameterType == typeof(float)));
                return ctor.Invoke(numbers.Cast<object>().ToArray());
            }
            if (v.ValueKind == JsonValueKind.Object)
            {
                // Unity's serializer makes a class that has no parameterless constructor without running one.
                var instance = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                if (!t.IsValueType) Defaults(instance, 1);
                foreach (var p in v.EnumerateObject()) SetMember(instance, t, p.Name, p.Value, late, context);
                return instance;
            }
            if (t == typeof(object)) return v.ValueKind == JsonValueKind.String ? (object)v.GetString() : v.ValueKind == JsonValueKind.Number ? (object)v.GetDouble() : v.GetBoolean();
            throw new ArgumentException("cannot make a " + t.Name + " of " + v.GetRawText());
        }

        static object Resolve(string path, Type t, GameObject context)
        {
            GameObject go = null;
            if (context != null)
            {
                var parts = path.Split(new[] { '/' }, 2);
                if (parts[0] == context.name) go = parts.Length == 1 ? context : context.transform.Find(parts[1])?.gameObject;
            }
            if (go == null) go = PlayerLoop.FindPath(path, true);
            if (go == null) throw new ArgumentException("no object " + path);
            if (t == typeof(GameObject)) return go;
            return go.GetComponent(t) ?? throw new ArgumentException(path + " has no " + t.Name);
        }
    }
}
