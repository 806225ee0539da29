// The engine stand-in's host side (plays Unity's player loop; Unity's engine is not available here): the scene's objects,
// Unity's messages in their order, coroutines, end-of-frame destroy, cloning, the log and the `tree` listing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int suspended;
        internal static bool buildingAsset;

        public static readonly List<string> LogLines = new List<string>();

        public static void Write(string line)
        {
            LogLines.Add(line);
            Console.Out.WriteLine(line);
        }

        // Empties the scene and resets time and input (a new run, or the next test).
        public static void Reset()
        {
            foreach (var go in scene.ToArray()) if (go.transform.parent == null) go.DestroyNow();
            scene.Clear(); behaviours.Clear(); destroyQueue.Clear(); LogLines.Clear();
            suspended = 0; buildingAsset = false;
            Time.Reset(); Input.Reset(); GUIHost.Reset(); Views.ClearAssets();
        }

        internal static void Register(GameObject go) { if (!go.isAsset) scene.Add(go); }
        internal static void Unregister(GameObject go) { scene.Remove(go); }
        public static IEnumerable<GameObject> SceneObjects() { return scene.Where(g => !g.destroyed).ToArray(); }
        public static IEnumerable<GameObject> Roots() { return SceneObjects().Where(g => g.transform.parent == null); }

        public static GameObject FindPath(string path, bool includeInactive)
        {
            var parts = path.Split(new[] { '/' }, 2);
            foreach (var root in Roots().Where(r => r.name == parts[0]))
            {
                var t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
                if (t != null && (includeInactive || t.gameObject.activeInHierarchy)) return t.gameObject;
            }
            return null;
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        public static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var known)) return known;
            return types[name] = SearchType(name);
        }
        static Type SearchType(string name)
        {
            Type found = null;
            for (int pass = 0; pass < 2 && found == null; pass++)
            {
                if (pass == 1) try { Assembly.Load("Assembly-CSharp"); } catch (Exception) { }
                foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    foreach (var t in SafeTypes(a))
                        if (t.FullName == name || (t.Name == name && found == null)) { found = t; if (t.FullName == name) return t; }
                }
            }
            return found;
        }
        static Type[] SafeTypes(Assembly a) { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } }

        // An array of the asked type, as Unity returns (a Component[] where the type is an interface).
        internal static T[] TypedArray<T>(Type type, IEnumerable<T> items)
        {
            var list = items.ToList();
            if (!typeof(T).IsAssignableFrom(type)) return list.ToArray();
            var result = Array.CreateInstance(type, list.Count);
            for (int i = 0; i < list.Count; i++) result.SetValue(list[i], i);
            return (T[])result;
        }

        // ---- messages ----
        static MethodInfo Find(Type type, string name, object arg)
        {
            string key = type.FullName + ":" + name + ":" + (arg == null ? "" : arg.GetType().Name);
            if (methods.TryGetValue(key, out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; t != null && found == null && t != typeof(object); t = t.BaseType)
            {
                var candidates = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.Name == name && !m.IsGenericMethod).ToArray();
                found = candidates.FirstOrDefault(m => m.GetParameters().Length == (arg == null ? 0 : 1))
                        ?? candidates.FirstOrDefault(m => m.GetParameters().Length == 1)
                        ?? candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
            }
            methods[key] = found;
            return found;
        }

        internal static object Call(MonoBehaviour target, string name, object arg)
        {
            var m = Find(target.GetType(), name, arg);
            if (m == null) return null;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? new object[0] : new[] { Convert(arg, ps[0].ParameterType) };
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static object Convert(object value, Type type)
        {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            if (type.IsEnum) return Enum.Parse(type, value.ToString());
            var fromText = value is string ? type.GetConstructor(new[] { typeof(string) }) : null;
            if (fromText != null) return fromText.Invoke(new[] { value }); // a type made from a text, e.g. an id
            try { return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture); }
            catch (Exception) { return value; }
        }

        // Calls a message method by name (any access); a method that returns IEnumerator starts as a coroutine.
        internal static bool Invoke(MonoBehaviour target, string name, object arg, bool startCoroutine)
        {
            if (Find(target.GetType(), name, arg) == null) return false;
            var result = Call(target, name, arg);
            if (startCoroutine && result is IEnumerator routine && !target.destroyed) StartCoroutine(target, routine);
            return true;
        }

        static void Message(MonoBehaviour b, string name) { Invoke(b, name, null, true); }

        // ---- life cycle ----
        public static void SuspendMessages() { suspended++; }
        // Ends a load: wakes every object the load made, in creation order (Awake, then OnEnable).
        public static void ResumeMessages()
        {
            if (--suspended > 0) return;
            foreach (var b in behaviours.ToArray()) if (!b.awoken && !b.owner.isAsset && b.owner.activeInHierarchy) Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            b.awoken = true;
            Message(b, "Awake");
            if (b.enabled && !b.destroyed && b.owner.activeInHierarchy) Message(b, "OnEnable");
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            behaviours.Add(b);
            if (suspended == 0 && !b.owner.isAsset && b.owner.activeInHierarchy) Wake(b);
        }

        internal static void ComponentDestroyed(Component c, bool wasActive)
        {
            if (!(c is MonoBehaviour b)) return;
            if (b.awoken && wasActive && b.enabled) Message(b, "OnDisable");
            if (b.awoken) Message(b, "OnDestroy");
            b.StopAllCoroutines();
            behaviours.Remove(b);
        }

        internal static void EnabledChanged(Behaviour c)
        {
            if (!(c is MonoBehaviour b) || !b.awoken || !b.owner.activeInHierarchy) return;
            Message(b, b.enabled ? "OnEnable" : "OnDisable");
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (go.isAsset || suspended > 0) return;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (active) { if (!b.awoken) Wake(b); else if (b.enabled) Message(b, "OnEnable"); }
                else { if (b.awoken && b.enabled) Message(b, "OnDisable"); b.StopAllCoroutines(); }
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, active);
        }

        internal static void QueueDestroy(Object obj, float at) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, at)); }

        static IEnumerable<MonoBehaviour> Running() { return behaviours.Where(b => !b.destroyed && b.awoken && b.enabled && b.owner.activeInHierarchy).ToArray(); }
        // A behaviour added during a frame gets its Start, and only then its updates, the next frame.
        static IEnumerable<MonoBehaviour> Started() { return Running().Where(b => b.started).ToArray(); }

        // ---- the frame ----
        public static void Frame()
        {
            WWW.WaitForPending(20); // while a download runs, a frame takes its real time (the 0.02 s step)
            Time.Advance();
            foreach (var b in Running().Where(b => !b.started)) { b.started = true; Message(b, "Start"); }
            foreach (var b in Started()) Invoke(b, "FixedUpdate", null, false);
            Resume(c => c.waitingFor is WaitForFixedUpdate && c.steppedFrame != Time.frameCount);
            foreach (var b in Started()) Invoke(b, "Update", null, false);
            Resume(c => Ready(c) && c.steppedFrame != Time.frameCount);
            foreach (var b in Started()) Invoke(b, "LateUpdate", null, false);
            Visibility();
            GUIHost.RunOnGUI(Started().Where(b => Find(b.GetType(), "OnGUI", null) != null).ToArray(), b => Invoke(b, "OnGUI", null, false));
            Resume(c => c.waitingFor is WaitForEndOfFrame);
            foreach (var d in destroyQueue.Where(d => d.Value <= Time.time + 1e-4f).ToArray()) { destroyQueue.Remove(d); Object.DestroyImmediate(d.Key); }
            Input.EndFrame();
        }
        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
        // Renderers that came into or went out of every camera's view are told (OnBecameVisible, OnBecameInvisible).
        static void Visibility()
        {
            foreach (var r in SceneObjects().SelectMany(g => g.GetComponents<Renderer>()).ToArray())
                if (r.isVisible != r.seen)
                {
                    r.seen = !r.seen;
                    r.gameObject.SendMessage(r.seen ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
                }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            owner.coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static IEnumerator Later(MonoBehaviour b, string name, float time)
        {
            yield return new WaitForSeconds(time);
            Invoke(b, name, null, false);
        }

        static bool Ready(Coroutine c)
        {
            switch (c.waitingFor)
            {
                case WaitForFixedUpdate _: case WaitForEndOfFrame _: return false;
                case WaitForSeconds _: return Time.time + 1e-4f >= c.resumeAt;
                case Coroutine inner: return inner.done;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var b in behaviours.ToArray())
                foreach (var c in b.coroutines.ToArray())
                    if (!c.done && !b.destroyed && ready(c)) Step(c);
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || c.done) { if (!c.done) c.Stop(); return; }
            c.steppedFrame = Time.frameCount;
            var y = c.routine.Current;
            if (y is IEnumerator nested && !(y is CustomYieldInstruction)) y = StartCoroutine(c.owner, nested);
            c.waitingFor = y;
            if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
        }

        // ---- cloning (Instantiate) ----
        internal static Object Clone(Object original, Transform parent, Vector3? position = null, Quaternion? rotation = null)
        {
            if (original is Component comp)
            {
                var go = (GameObject)Clone(comp.gameObject, parent, position, rotation);
                return go.components[comp.gameObject.components.IndexOf(comp)];
            }
            if (!(original is GameObject source))
            {
                var copy = original.CloneShallow();
                copy.name = original.name + "(Clone)";
                DeepCopyFields(copy, new Dictionary<object, object>());
                return copy;
            }
            var map = new Dictionary<object, object>();
            SuspendMessages();
            bool asset = buildingAsset; buildingAsset = false;
            var clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var c in map.Values.OfType<Component>().ToArray()) DeepCopyFields(c, map);
            if (parent != null) clone.transform.SetParent(parent, false);
            if (position.HasValue) { clone.transform.position = position.Value; clone.transform.rotation = rotation.Value; }
            buildingAsset = asset;
            ResumeMessages();
            return clone;
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name);
            go.layer = source.layer; go.tag = source.tag;
            if (!source.activeSelf) go.SetActive(false);
            map[source] = go;
            foreach (var c in source.components)
            {
                var copy = (Component)c.CloneShallow();
                copy.owner = go;
                map[c] = copy;
                if (copy is Transform t) go.components[0] = t;
                else { go.components.Add(copy); ComponentAdded(copy); }
            }
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static void DeepCopyFields(object target, Dictionary<object, object> map)
        {
            for (var t = target.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || f.Name == "owner" || (t.Namespace == "UnityEngine" && (f.FieldType == typeof(List<Transform>) || f.FieldType == typeof(List<Coroutine>)))) continue;
                    f.SetValue(target, CopyValue(f.GetValue(target), map));
                }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v is Delegate || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (map.TryGetValue(v, out var mapped)) return mapped;
            if (v is Object) return v;
            if (v is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map), i);
                return copy;
            }
            var type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) list.Add(CopyValue(item, map));
                return list;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && (type.Namespace == null || !type.Namespace.StartsWith("System")))
            {
                var copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
                map[v] = copy;
                DeepCopyFields(copy, map);
                return copy;
            }
            return v;
        }

        // ---- the `tree` listing ----
        public static string Tree(string path)
        {
            var sb = new StringBuilder();
            if (string.IsNullOrEmpty(path)) foreach (var r in Roots()) TreeLines(r, 0, false, sb);
            else
            {
                var go = FindPath(path, true);
                if (go == null) return "no object " + path + "\n";
                TreeLines(go, 0, true, sb);
            }
            foreach (var line in GUIHost.Describe()) sb.Append("GUI ").Append(line).Append('\n');
            foreach (var d in Graphics.MeshDraws.Where(d => d.frame == Time.frameCount))
                sb.Append("DrawMesh ").Append(d.mesh ? ShownText.Q(d.mesh.name) : "null").Append(" material ").Append(d.material ? ShownText.Q(d.material.name) : "null")
                  .Append(" at ").Append(d.matrix.MultiplyPoint3x4(Vector3.zero).ToString("0.###")).Append(" layer ").Append(d.layer).Append('\n');
            return sb.ToString();
        }

        static void TreeLines(GameObject go, int depth, bool fields, StringBuilder sb)
        {
            string pad = new string(' ', depth * 2);
            sb.Append(pad).Append(go.name);
            if (!go.activeSelf) sb.Append(" (inactive)");
            sb.Append('\n');
            foreach (var c in go.components)
            {
                var shown = c.Shown();
                if (c is Transform && shown == null) continue;
                sb.Append(pad).Append("  . ").Append(c.GetType().Name);
                if (c is Behaviour b && !b.enabled) sb.Append(" (disabled)");
                if (shown != null) sb.Append(": ").Append(shown);
                sb.Append('\n');
                if (fields && c is MonoBehaviour && c.GetType().Namespace != "UnityEngine" && c.GetType().Namespace != "UnityEngine.UI")
                    foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                        sb.Append(pad).Append("      ").Append(f.Name).Append(" = ").Append(ValueText(f.GetValue(c))).Append('\n');
            }
            foreach (var child in go.transform.children) TreeLines(child.gameObject, depth + 1, fields, sb);
        }

        static string ValueText(object v)
        {
            if (v == null) return "null";
            if (v is Object o) return o ? o.name : "null";
            if (v is string s) return "\"" + s + "\"";
            if (v is IEnumerable e && !(v is string))
            {
                var items = e.Cast<object>().ToList();
                return "[" + items.Count + "] " + string.Join(", ", items.Take(6).Select(ValueText)) + (items.Count > 6 ? ", ..." : "");
            }
            // a serializable class of the project: its public fields, as the inspector shows them
            if (v.GetType().IsClass && v.GetType().IsDefined(typeof(SerializableAttribute), false) && v.GetType().Namespace == null)
                return "{" + string.Join(", ", v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Select(f => f.Name + " = " + ValueText(f.GetValue(v)))) + "}";
            return System.Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
