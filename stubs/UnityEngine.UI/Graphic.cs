// Stand-in for Unity's uGUI graphics (Graphic, MaskableGraphic, Text, Image, RawImage; Unity's engine is not available here): values kept, nothing drawn.
using System.Globalization;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        protected Color colorValue = Color.white;
        public virtual Color color { get { return colorValue; } set { colorValue = value; } }
        public virtual Material material { get; set; }
        public RectTransform rectTransform
        {
            get { return transform as RectTransform ?? gameObject.AddComponent<RectTransform>(); }
        }

        internal static string F(float v) { return v.ToString("0.###", CultureInfo.InvariantCulture); }
        internal string ColorText(Color normal)
        {
            return colorValue == normal ? "" : " color (" + F(colorValue.r) + ", " + F(colorValue.g) + ", " + F(colorValue.b) + ", " + F(colorValue.a) + ")";
        }
        internal static string NameOf(Object o) { return o == null ? "none" : string.IsNullOrEmpty(o.name) ? "(unnamed)" : o.name; }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Text : MaskableGraphic
    {
        static readonly Color defaultColor = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        public Text() { colorValue = defaultColor; }

        string textValue = "";
        public virtual string text { get { return textValue; } set { textValue = value ?? ""; } }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public float lineSpacing { get; set; } = 1f;

        // Plausible metrics without a font: 8 px per character at size 12, lines 1.3 × the size high.
        public float preferredWidth
        {
            get { float w = 0f; foreach (var line in textValue.Split('\n')) w = Mathf.Max(w, line.Length * 8f * fontSize / 12f); return w; }
        }
        public float preferredHeight { get { return textValue.Split('\n').Length * fontSize * 1.3f * lineSpacing; } }

        internal override string Shown() { return "\"" + textValue.Replace("\n", "\\n") + "\"" + ColorText(defaultColor); }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite { get; set; }
        public Type type { get; set; }

        internal override string Shown()
        {
            return "sprite " + NameOf(sprite) + ColorText(Color.white);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        internal override string Shown() { return "texture " + NameOf(texture) + ColorText(Color.white); }
    }
}
