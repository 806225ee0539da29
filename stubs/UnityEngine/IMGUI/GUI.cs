// Stand-in for Unity's IMGUI GUI class (Unity's engine is not available here): controls are recorded, not drawn; a scripted click inside a control's rect makes it report it.
namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        static GUISkin builtinSkin, currentSkin;
        public static GUISkin skin
        {
            get { if (currentSkin) return currentSkin; if (!builtinSkin) builtinSkin = new GUISkin(); return builtinSkin; }
            set { currentSkin = value; }
        }
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;

        // Unity resets the GUI state before each script's OnGUI.
        internal static void ResetState()
        {
            currentSkin = null; color = backgroundColor = Color.white;
            enabled = true;
        }

        static GUIContent C(string text) { return new GUIContent(text); }
        static GUIContent C(Texture image) { return new GUIContent(image); }

        public static void Label(Rect position, string text) { Label(position, C(text), skin.label); }
        public static void Label(Rect position, string text, GUIStyle style) { Label(position, C(text), style); }
        public static void Label(Rect position, Texture image) { Label(position, C(image), skin.label); }
        public static void Label(Rect position, Texture image, GUIStyle style) { Label(position, C(image), style); }
        public static void Label(Rect position, GUIContent content) { Label(position, content, skin.label); }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { GUIHost.NextId(); GUIHost.Record("Label", position, content, style); }

        public static void Box(Rect position, string text) { Box(position, C(text), skin.box); }
        public static void Box(Rect position, string text, GUIStyle style) { Box(position, C(text), style); }
        public static void Box(Rect position, Texture image) { Box(position, C(image), skin.box); }
        public static void Box(Rect position, Texture image, GUIStyle style) { Box(position, C(image), style); }
        public static void Box(Rect position, GUIContent content) { Box(position, content, skin.box); }
        public static void Box(Rect position, GUIContent content, GUIStyle style) { GUIHost.NextId(); GUIHost.Record("Box", position, content, style); }

        public static bool Button(Rect position, string text) { return Button(position, C(text), skin.button); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, C(text), style); }
        public static bool Button(Rect position, Texture image) { return Button(position, C(image), skin.button); }
        public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, C(image), style); }
        public static bool Button(Rect position, GUIContent content) { return Button(position, content, skin.button); }
        public static bool Button(Rect position, GUIContent content, GUIStyle style) { return DoButton("Button", position, content, style); }

        // As Unity's: the press takes the hot control, the release inside the rect is the click.
        static bool DoButton(string kind, Rect position, GUIContent content, GUIStyle style)
        {
            int id = GUIHost.NextId();
            GUIHost.Record(kind, position, content, style);
            var e = Event.current;
            if (e == null || !enabled) return false;
            switch (e.type)
            {
                case EventType.MouseDown:
                    if (GUIHost.Hit(position)) { GUIUtility.hotControl = id; e.Use(); }
                    return false;
                case EventType.MouseUp:
                    if (GUIUtility.hotControl != id) return false;
                    GUIUtility.hotControl = 0; e.Use();
                    return GUIHost.Hit(position);
            }
            return false;
        }

        public static bool Toggle(Rect position, bool value, string text) { return Toggle(position, value, C(text), skin.toggle); }
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return Toggle(position, value, C(text), style); }
        public static bool Toggle(Rect position, bool value, Texture image, GUIStyle style) { return Toggle(position, value, C(image), style); }
        public static bool Toggle(Rect position, bool value, GUIContent content) { return Toggle(position, value, content, skin.toggle); }
        public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style)
        {
            var shown = new GUIContent(content) { text = (value ? "[x] " : "[ ] ") + content.text };
            return DoButton("Toggle", position, shown, style) ? !value : value;
        }

        public static void BeginGroup(Rect position) { BeginGroup(position, GUIContent.none, GUIStyle.none); }
        public static void BeginGroup(Rect position, GUIStyle style) { BeginGroup(position, GUIContent.none, style); }
        public static void BeginGroup(Rect position, string text) { BeginGroup(position, C(text), GUIStyle.none); }
        public static void BeginGroup(Rect position, string text, GUIStyle style) { BeginGroup(position, C(text), style); }
        public static void BeginGroup(Rect position, GUIContent content, GUIStyle style)
        {
            GUIHost.NextId();
            GUIHost.Record("Group", position, content, style);
            GUIHost.PushGroup(position);
        }
        public static void EndGroup() { GUIHost.PopGroup(); }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) { return Window(id, clientRect, func, C(text), style); }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content, GUIStyle style)
        {
            GUIHost.NextId();
            GUIHost.Record("Window", clientRect, content, style);
            GUIHost.PushGroup(clientRect);
            try { func?.Invoke(id); } finally { GUIHost.PopGroup(); }
            return clientRect;
        }
    }
}
