// Stand-in for UnityEngine.Input (Unity's engine is not available here): the host's typed commands set the keys and the mouse.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly List<Touch> touches = new List<Touch>();
        static string typed = "";

        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static string inputString { get { return typed; } }
        public static bool anyKey { get { return held.Count > 0; } }
        public static bool anyKeyDown { get { return down.Count > 0; } }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static float GetAxis(string axisName) { return 0f; }

        // Host side: a key or mouse button pressed for this frame (down and held), let go at the end of the next.
        public static void Press(KeyCode key) { down.Add(key); held.Add(key); }
        public static void AddTouch(Touch touch) { touches.Add(touch); }

        internal static void EndFrame()
        {
            up.Clear();
            foreach (var k in held) if (!down.Contains(k)) up.Add(k);
            foreach (var k in up) held.Remove(k);
            down.Clear();
            touches.Clear();
            typed = "";
        }
        internal static void Reset() { down.Clear(); held.Clear(); up.Clear(); touches.Clear(); mousePosition = Vector3.zero; }
    }
}
