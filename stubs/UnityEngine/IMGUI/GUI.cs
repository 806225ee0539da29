// Stand-in for Unity's IMGUI GUI class (Unity's engine is not available here): controls are recorded, not drawn; a scripted click inside a control's rect makes it report it.
using System.Globalization;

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
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static bool changed { get; set; }
        public static int depth { get; set; }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static string tooltip { get; set; } = "";

        // Unity resets the GUI state before each script's OnGUI.
        internal static void ResetState()
        {
            currentSkin = null; color = backgroundColor = contentColor = Color.white;
            enabled = true; changed = false; matrix = Matrix4x4.identity;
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

        public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill, true, 0f); }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image, scaleMode, true, 0f); }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { DrawTexture(position, image, scaleMode, alphaBlend, 0f); }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { GUIHost.Record("Texture", position, C(image), null); }

        public static bool Button(Rect position, string text) { return Button(position, C(text), skin.button); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, C(text), style); }
        public static bool Button(Rect position, Texture image) { return Button(position, C(image), skin.button); }
        public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, C(image), style); }
        public static bool Button(Rect position, GUIContent content) { return Button(position, content, skin.button); }
        public static bool Button(Rect position, GUIContent content, GUIStyle style) { return DoButton("Button", position, content, style, false); }

        public static bool RepeatButton(Rect position, string text) { return RepeatButton(position, C(text), skin.button); }
        public static bool RepeatButton(Rect position, string text, GUIStyle style) { return RepeatButton(position, C(text), style); }
        public static bool RepeatButton(Rect position, GUIContent content, GUIStyle style) { return DoButton("RepeatButton", position, content, style, true); }

        // As Unity's: the press takes the hot control, the release inside the rect is the click.
        static bool DoButton(string kind, Rect position, GUIContent content, GUIStyle style, bool repeat)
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
                    if (!GUIHost.Hit(position)) return false;
                    changed = true;
                    return true;
                case EventType.Repaint:
                    return repeat && GUIUtility.hotControl == id && GUIHost.Hit(position);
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
            return DoButton("Toggle", position, shown, style, false) ? !value : value;
        }

        public static string TextField(Rect position, string text) { return TextField(position, text, -1, skin.textField); }
        public static string TextField(Rect position, string text, int maxLength) { return TextField(position, text, maxLength, skin.textField); }
        public static string TextField(Rect position, string text, GUIStyle style) { return TextField(position, text, -1, style); }
        // A click inside gives it the keyboard; a key then types its character (Backspace deletes).
        public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
        {
            text = text ?? "";
            int id = GUIHost.NextId();
            GUIHost.Record("TextField", position, C(text), style);
            var e = Event.current;
            if (e == null || !enabled) return text;
            if (e.type == EventType.MouseDown && GUIHost.Hit(position)) { GUIUtility.keyboardControl = id; e.Use(); }
            else if (e.type == EventType.KeyDown && GUIUtility.keyboardControl == id)
            {
                if (e.keyCode == KeyCode.Backspace && text.Length > 0) text = text.Substring(0, text.Length - 1);
                else if (e.character != '\0' && !char.IsControl(e.character) && (maxLength < 0 || text.Length < maxLength)) text += e.character;
                else return text;
                e.Use(); changed = true;
            }
            return text;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            return HorizontalSlider(position, value, leftValue, rightValue, skin.horizontalSlider, skin.horizontalSliderThumb);
        }
        // A press or drag inside moves the value to the pointer's place along the slider.
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
        {
            int id = GUIHost.NextId();
            GUIHost.Record("Slider", position, C(value.ToString("0.###", CultureInfo.InvariantCulture)), slider);
            var e = Event.current;
            if (e == null || !enabled) return value;
            bool press = e.type == EventType.MouseDown && GUIHost.Hit(position);
            if (press) GUIUtility.hotControl = id;
            if (press || (e.type == EventType.MouseDrag && GUIUtility.hotControl == id))
            {
                float t = position.width > 0f ? Mathf.Clamp01((e.mousePosition.x - position.x) / position.width) : 0f;
                value = leftValue + (rightValue - leftValue) * t;
                e.Use(); changed = true;
            }
            else if (e.type == EventType.MouseUp && GUIUtility.hotControl == id) { GUIUtility.hotControl = 0; e.Use(); }
            return value;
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

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return Window(id, clientRect, func, C(text), skin.window); }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content) { return Window(id, clientRect, func, content, skin.window); }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) { return Window(id, clientRect, func, C(text), style); }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content, GUIStyle style)
        {
            GUIHost.NextId();
            GUIHost.Record("Window", clientRect, content, style);
            GUIHost.PushGroup(clientRect);
            try { func?.Invoke(id); } finally { GUIHost.PopGroup(); }
            return clientRect;
        }
        public static void DragWindow() { }
        public static void DragWindow(Rect position) { }
    }
}
