// Stand-in for UnityEngine.Object (Unity's engine is not available here): identity, destroy, instantiate and find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int instanceId = ++nextId;
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public int GetInstanceID() { return instanceId; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return instanceId; }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            PlayerLoop.QueueDestroy(obj, Time.time + t);
        }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) obj.DestroyNow(); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }
        public static void DontDestroyOnLoad(Object target) { }

        internal virtual void DestroyNow() { destroyed = true; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return PlayerLoop.Clone(original, null, position, rotation); }
        public static Object Instantiate(Object original, Transform parent)
        {
            var copy = PlayerLoop.Clone(original, parent);
            return copy;
        }
        public static Object Instantiate(Object original) { return PlayerLoop.Clone(original, null); }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in PlayerLoop.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                else found.AddRange(go.components.Where(type.IsInstanceOfType));
            }
            var result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }

        internal Object CloneShallow() { var c = (Object)MemberwiseClone(); c.destroyed = false; c.instanceId = ++nextId; c.ResetAfterClone(); return c; }
        internal virtual void ResetAfterClone() { }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
