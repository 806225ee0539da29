// Stand-in for Unity's IMGUI Event, EventType and GUIUtility (Unity's engine is not available here): the host's scripted clicks and keys as OnGUI events.
namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8,
        Ignore = 11, Used = 12, ContextClick = 16
    }

    public class Event
    {
        public static Event current { get; set; }

        internal Vector2 screenPosition;
        public Event() { }
        public Event(Event other) { type = other.type; screenPosition = other.screenPosition; delta = other.delta; button = other.button; clickCount = other.clickCount; keyCode = other.keyCode; character = other.character; }

        public EventType type { get; set; } = EventType.Ignore;
        public EventType rawType { get; internal set; } = EventType.Ignore;
        // Inside GUI.BeginGroup the mouse position is relative to the group, as in Unity.
        public Vector2 mousePosition { get { return screenPosition - GUIHost.Offset; } set { screenPosition = value + GUIHost.Offset; } }
        public Vector2 delta { get; set; }
        public int button { get; set; }
        public int clickCount { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public bool shift { get; set; }
        public bool control { get; set; }
        public void Use() { if (type != EventType.Repaint && type != EventType.Layout) type = EventType.Used; }
        public override string ToString() { return "Event:" + type + " " + mousePosition; }
    }

    public static class GUIUtility
    {
        public static int hotControl { get; set; }
    }
}
