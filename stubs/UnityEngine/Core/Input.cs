// Stand-in for UnityEngine.Input (Unity's engine is not available here): the host's typed commands set the keys and the mouse.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly List<Touch> touches = new List<Touch>();

        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        // Host side: a key or mouse button pressed for this frame (down and held), let go at the end of the next.
        public static void Press(KeyCode key) { down.Add(key); held.Add(key); }

        internal static void EndFrame()
        {
            up.Clear();
            foreach (var k in held) if (!down.Contains(k)) up.Add(k);
            foreach (var k in up) held.Remove(k);
            down.Clear();
            touches.Clear();
        }
        internal static void Reset() { down.Clear(); held.Clear(); up.Clear(); touches.Clear(); mousePosition = Vector3.zero; }
    }
}
