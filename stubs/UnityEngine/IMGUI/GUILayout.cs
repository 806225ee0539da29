// Stand-in for Unity's GUILayout (Unity's engine is not available here): a simple stacking layout that places each control, then records it through GUI.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal enum Kind { Width, Height, ExpandWidth, ExpandHeight }
        internal readonly Kind kind;
        internal readonly float value;
        internal GUILayoutOption(Kind kind, float value) { this.kind = kind; this.value = value; }
    }

    public static class GUILayout
    {
        const float Spacing = 4f;
        sealed class Frame { public Rect area; public bool horizontal, isArea; public float cursor, cross; }
        static readonly Stack<Frame> boxes = new Stack<Frame>();

        internal static void ResetState() { boxes.Clear(); }

        static Frame Top
        {
            get
            {
                if (boxes.Count == 0) boxes.Push(new Frame { area = new Rect(0f, 0f, Screen.width, Screen.height) });
                return boxes.Peek();
            }
        }

        static Rect Reserve(Frame b, float w, float h)
        {
            var r = b.horizontal ? new Rect(b.area.x + b.cursor, b.area.y, w, h) : new Rect(b.area.x, b.area.y + b.cursor, w, h);
            b.cursor += (b.horizontal ? w : h) + Spacing;
            b.cross = Mathf.Max(b.cross, b.horizontal ? h : w);
            return r;
        }

        static Rect Place(GUIContent content, GUIStyle style, GUILayoutOption[] options)
        {
            var size = style.CalcSize(content);
            float w = size.x, h = size.y;
            bool expand = style.stretchWidth, fixedW = false, fixedH = false;
            foreach (var o in options ?? new GUILayoutOption[0])
            {
                if (o.kind == GUILayoutOption.Kind.Width) { w = o.value; fixedW = true; }
                else if (o.kind == GUILayoutOption.Kind.Height) { h = o.value; fixedH = true; }
                else if (o.kind == GUILayoutOption.Kind.ExpandWidth) expand = o.value != 0f;
            }
            var b = Top;
            if (!b.horizontal && expand && !fixedW) { w = b.area.width; if (!fixedH && style.wordWrap) h = style.CalcHeight(content, w); }
            return Reserve(b, w, h);
        }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption(GUILayoutOption.Kind.Width, width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(GUILayoutOption.Kind.Height, height); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(GUILayoutOption.Kind.ExpandWidth, expand ? 1f : 0f); }
        public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(GUILayoutOption.Kind.ExpandHeight, expand ? 1f : 0f); }

        public static void BeginArea(Rect screenRect)
        {
            GUIHost.PushGroup(screenRect);
            boxes.Push(new Frame { area = new Rect(0f, 0f, screenRect.width, screenRect.height), isArea = true });
        }
        public static void EndArea()
        {
            while (boxes.Count > 0 && !boxes.Pop().isArea) { }
            GUIHost.PopGroup();
        }

        public static void BeginHorizontal(params GUILayoutOption[] options) { Begin(true, options); }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { Begin(true, options); }
        public static void BeginVertical(params GUILayoutOption[] options) { Begin(false, options); }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { Begin(false, options); }
        public static void EndHorizontal() { End(); }
        public static void EndVertical() { End(); }

        static void Begin(bool horizontal, GUILayoutOption[] options)
        {
            var p = Top;
            var r = p.horizontal ? new Rect(p.area.x + p.cursor, p.area.y, p.area.width - p.cursor, p.area.height)
                                 : new Rect(p.area.x, p.area.y + p.cursor, p.area.width, p.area.height - p.cursor);
            foreach (var o in options ?? new GUILayoutOption[0])
            {
                if (o.kind == GUILayoutOption.Kind.Width) r.width = o.value;
                else if (o.kind == GUILayoutOption.Kind.Height) r.height = o.value;
            }
            boxes.Push(new Frame { area = r, horizontal = horizontal });
        }

        static void End()
        {
            if (boxes.Count < 2 || boxes.Peek().isArea) return;
            var b = boxes.Pop();
            float used = Mathf.Max(0f, b.cursor - Spacing);
            Reserve(Top, b.horizontal ? used : b.cross, b.horizontal ? b.cross : used);
        }

        public static void Space(float pixels) { Top.cursor += pixels; }
        public static void FlexibleSpace() { }

        public static void Label(string text, params GUILayoutOption[] options) { Label(new GUIContent(text), GUI.skin.label, options); }
        public static void Label(Texture image, params GUILayoutOption[] options) { Label(new GUIContent(image), GUI.skin.label, options); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Label(new GUIContent(text), style, options); }
        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Label(Place(content, style, options), content, style); }

        public static void Box(string text, params GUILayoutOption[] options) { Box(new GUIContent(text), GUI.skin.box, options); }
        public static void Box(Texture image, params GUILayoutOption[] options) { Box(new GUIContent(image), GUI.skin.box, options); }
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { Box(new GUIContent(text), style, options); }
        public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Box(Place(content, style, options), content, style); }

        public static bool Button(string text, params GUILayoutOption[] options) { return Button(new GUIContent(text), GUI.skin.button, options); }
        public static bool Button(Texture image, params GUILayoutOption[] options) { return Button(new GUIContent(image), GUI.skin.button, options); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Button(new GUIContent(text), style, options); }
        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.Button(Place(content, style, options), content, style); }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return Toggle(value, new GUIContent(text), GUI.skin.toggle, options); }
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return Toggle(value, new GUIContent(text), style, options); }
        public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            var shown = new GUIContent(content) { text = "[x] " + content.text };
            return GUI.Toggle(Place(shown, style, options), value, content, style);
        }

        public static string TextField(string text, params GUILayoutOption[] options) { return TextField(text, GUI.skin.textField, options); }
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.TextField(Place(new GUIContent(string.IsNullOrEmpty(text) ? " " : text), style, options), text, -1, style);
        }

        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
        {
            return GUI.HorizontalSlider(Place(new GUIContent("0000000000"), GUI.skin.horizontalSlider, options), value, leftValue, rightValue);
        }
    }
}
