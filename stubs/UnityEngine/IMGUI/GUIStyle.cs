// Stand-in for Unity's IMGUI styles (GUIStyle, GUIStyleState, GUIContent, GUISkin, Font; Unity's engine is not available here): plain values, sizes estimated from the text.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        Material materialValue;
        // A font always has its material (a text renderer takes it over).
        public Material material { get { return materialValue ?? (materialValue = new Material(Shader.Find("GUI/Text Shader")) { name = "Font Material" }); } set { materialValue = value; } }
    }

    [Serializable]
    public class GUIContent
    {
        public string text { get; set; } = "";
        public Texture image { get; set; }
        public string tooltip { get; set; } = "";
        public static GUIContent none { get { return new GUIContent(""); } }

        public GUIContent() { }
        public GUIContent(string text) { this.text = text ?? ""; }
        public GUIContent(Texture image) { this.image = image; }
        public GUIContent(string text, Texture image) : this(text) { this.image = image; }
        public GUIContent(string text, string tooltip) : this(text) { this.tooltip = tooltip ?? ""; }
        public GUIContent(GUIContent src) { text = src.text; image = src.image; tooltip = src.tooltip; }
    }

    [Serializable]
    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = Color.black;
        internal GUIStyleState Copy() { return new GUIStyleState { background = background, textColor = textColor }; }
    }

    [Serializable]
    public class GUIStyle
    {
        static GUIStyle noneStyle;
        public static GUIStyle none { get { return noneStyle ?? (noneStyle = new GUIStyle { name = "none" }); } }

        public string name { get; set; } = "";
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public GUIStyleState focused { get; set; } = new GUIStyleState();
        public GUIStyleState onNormal { get; set; } = new GUIStyleState();
        public GUIStyleState onHover { get; set; } = new GUIStyleState();
        public GUIStyleState onActive { get; set; } = new GUIStyleState();
        public GUIStyleState onFocused { get; set; } = new GUIStyleState();
        public RectOffset border { get; set; } = new RectOffset();
        public RectOffset margin { get; set; } = new RectOffset();
        public RectOffset padding { get; set; } = new RectOffset();
        public RectOffset overflow { get; set; } = new RectOffset();
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; }
        public Vector2 contentOffset { get; set; }
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
        public bool stretchWidth { get; set; } = true;
        public bool stretchHeight { get; set; }

        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name; font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
            wordWrap = other.wordWrap; richText = other.richText;
            contentOffset = other.contentOffset; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
            stretchWidth = other.stretchWidth; stretchHeight = other.stretchHeight;
            normal = other.normal.Copy(); hover = other.hover.Copy(); active = other.active.Copy(); focused = other.focused.Copy();
            onNormal = other.onNormal.Copy(); onHover = other.onHover.Copy(); onActive = other.onActive.Copy(); onFocused = other.onFocused.Copy();
            border = Copy(other.border); margin = Copy(other.margin); padding = Copy(other.padding); overflow = Copy(other.overflow);
        }
        static RectOffset Copy(RectOffset o) { return new RectOffset(o.left, o.right, o.top, o.bottom); }

        // A named style of the current skin (Unity's implicit conversion looks the name up in GUI.skin).
        public static implicit operator GUIStyle(string styleName) { return GUI.skin.GetStyle(styleName); }

        // Plausible metrics without a font: 8 px per character at size 12, lines 1.3 × the size high.
        float size { get { return fontSize > 0 ? fontSize : 12f; } }
        public float lineHeight { get { return Mathf.Round(size * 1.3f); } }
        float TextWidth(string line) { return line.Length * 8f * size / 12f; }

        public Vector2 CalcSize(GUIContent content)
        {
            string[] lines = (content?.text ?? "").Split('\n');
            float w = lines.Max(l => TextWidth(l)), h = content?.text?.Length > 0 ? lines.Length * lineHeight : 0f;
            var img = content?.image;
            if (img != null) { w += img.width; h = Mathf.Max(h, img.height); }
            else if (h == 0f) h = lineHeight;
            return new Vector2(fixedWidth > 0f ? fixedWidth : w + padding.horizontal, fixedHeight > 0f ? fixedHeight : h + padding.vertical);
        }

        public float CalcHeight(GUIContent content, float width)
        {
            if (fixedHeight > 0f) return fixedHeight;
            if (!wordWrap) return CalcSize(content).y;
            float inner = Mathf.Max(1f, width - padding.horizontal);
            int lines = 0;
            foreach (var line in (content?.text ?? "").Split('\n'))
            {
                float x = 0f; int n = 1;
                foreach (var word in line.Split(' '))
                {
                    float ww = TextWidth(word + " ");
                    if (x > 0f && x + TextWidth(word) > inner) { n++; x = 0f; }
                    x += ww;
                }
                lines += n;
            }
            float h = lines * lineHeight;
            if (content?.image != null) h = Mathf.Max(h, content.image.height);
            return h + padding.vertical;
        }

        public override string ToString() { return name; }
    }

    public class GUISkin : Object
    {
        readonly Dictionary<string, GUIStyle> byName = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);
        GUIStyle[] custom = new GUIStyle[0];

        public GUISkin()
        {
            name = "GUISkin";
            box = Named("box", 4); label = Named("label", 3); button = Named("button", 4); toggle = Named("toggle", 3);
            label.wordWrap = true; label.stretchWidth = true;
            button.alignment = box.alignment = TextAnchor.MiddleCenter;
        }
        static GUIStyle Named(string n, int pad) { return new GUIStyle { name = n, padding = new RectOffset(pad, pad, pad, pad) }; }

        public Font font { get; set; }
        public GUIStyle box { get; set; }
        public GUIStyle label { get; set; }
        public GUIStyle button { get; set; }
        public GUIStyle toggle { get; set; }
        public GUIStyle[] customStyles { get { return custom; } set { custom = value ?? new GUIStyle[0]; byName.Clear(); } }

        public GUIStyle FindStyle(string styleName)
        {
            if (string.IsNullOrEmpty(styleName)) return null;
            if (byName.TryGetValue(styleName, out var s)) return s;
            s = custom.Concat(new[] { box, label, button, toggle })
                .FirstOrDefault(c => c != null && string.Equals(c.name, styleName, StringComparison.OrdinalIgnoreCase));
            if (s != null) byName[styleName] = s;
            return s;
        }

        // A skin made without art has none of the project's custom styles: an unknown name gets a blank style of that name, kept from then on.
        public GUIStyle GetStyle(string styleName)
        {
            var s = FindStyle(styleName);
            if (s != null || string.IsNullOrEmpty(styleName)) return s ?? GUIStyle.none;
            s = new GUIStyle { name = styleName };
            custom = custom.Concat(new[] { s }).ToArray();
            return byName[styleName] = s;
        }
    }
}
