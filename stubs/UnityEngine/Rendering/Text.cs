// Stand-in for UnityEngine.TextMesh and the legacy screen elements GUIText and GUITexture (Unity's engine is not available
// here): they keep their values; text sizes are estimated from the characters (no font is rendered).
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum TextAlignment { Left, Center, Right }

    internal static class TextMetrics
    {
        // The same plausible metrics as the IMGUI stand-in: a character is 2/3 of the size wide, a line 1.3 sizes high.
        internal const float DefaultFontSize = 16f;
        internal static string Plain(string text, bool richText)
        {
            text = text ?? "";
            return richText ? Regex.Replace(text, "</?(b|i|color|size|material|quad)(=[^>]*)?>", "") : text;
        }
        internal static Vector2 Size(string plain, float fontSize, float lineSpacing)
        {
            if (plain.Length == 0) return Vector2.zero;
            var lines = plain.Split('\n');
            return new Vector2(lines.Max(l => l.Length) * fontSize * 2f / 3f, lines.Length * fontSize * 1.3f * lineSpacing);
        }
        // Offsets of the text box's lower left corner from the anchor point (y up).
        internal static Vector2 Corner(TextAnchor anchor, Vector2 size)
        {
            int col = (int)anchor % 3, row = (int)anchor / 3;
            return new Vector2(-size.x * col * 0.5f, -size.y * (2 - row) * 0.5f);
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public float characterSize { get; set; } = 1f;
        public float lineSpacing { get; set; } = 1f;
        public float offsetZ { get; set; }
        public float tabSize { get; set; } = 4f;
        public bool richText { get; set; } = true;
        public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
        public TextAlignment alignment { get; set; } = TextAlignment.Left;
        public Color color { get; set; } = Color.white;

        // The text's box in the object's local space: a font-size pixel is a tenth of a unit times characterSize, as Unity's text mesh.
        internal Bounds LocalBounds()
        {
            float em = (fontSize > 0 ? fontSize : TextMetrics.DefaultFontSize) * characterSize * 0.1f;
            var size = TextMetrics.Size(TextMetrics.Plain(text, richText), em, lineSpacing);
            var corner = TextMetrics.Corner(anchor, size);
            return new Bounds(new Vector3(corner.x + size.x * 0.5f, corner.y + size.y * 0.5f, offsetZ), new Vector3(size.x, size.y, 0f));
        }

        internal override string Shown()
        {
            return ShownText.Q(text) + " size " + fontSize + " x" + ShownText.F(characterSize) + " color " + ShownText.C(color) + " anchor " + anchor;
        }
    }

    public class GUIElement : Behaviour
    {
        public virtual Rect GetScreenRect() { return new Rect(); }
        public Rect GetScreenRect(Camera camera) { return GetScreenRect(); }
        public bool HitTest(Vector3 screenPosition) { return isActiveAndEnabled && GetScreenRect().Contains(screenPosition); }
        public bool HitTest(Vector3 screenPosition, Camera camera) { return HitTest(screenPosition); }
        // The element's point on the screen: its transform's x and y are viewport coordinates.
        internal Vector2 ScreenPoint { get { var p = transform.position; return new Vector2(p.x * Screen.width, p.y * Screen.height); } }
    }

    public class GUIText : GUIElement
    {
        Material materialValue;
        bool ownMaterial;
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public float tabSize { get; set; } = 4f;
        public bool richText { get; set; } = true;
        public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
        public TextAlignment alignment { get; set; } = TextAlignment.Left;
        public Vector2 pixelOffset { get; set; }
        // Never null: its own copy of the material given (or of the font's), made on first use as in Unity, or a white text material.
        public Material material
        {
            get
            {
                var shared = materialValue ?? (font != null ? font.material : null) ?? new Material(Shader.Find("GUI/Text Shader")) { name = "Font Material" };
                if (!ownMaterial) { materialValue = new Material(shared) { name = shared.name }; ownMaterial = true; }
                return materialValue;
            }
            set { materialValue = value; ownMaterial = false; }
        }
        public Color color { get { return material.color; } set { material.color = value; } }

        // Screen rectangle (origin bottom left) of the text placed at its viewport point plus pixelOffset, by its anchor.
        public override Rect GetScreenRect()
        {
            var size = TextMetrics.Size(TextMetrics.Plain(text, richText), fontSize > 0 ? fontSize : TextMetrics.DefaultFontSize, lineSpacing);
            var at = ScreenPoint + pixelOffset + TextMetrics.Corner(anchor, size);
            return new Rect(at.x, at.y, size.x, size.y);
        }
        internal override string Shown()
        {
            var r = GetScreenRect();
            return ShownText.Q(text) + " at (" + ShownText.F(r.x) + ", " + ShownText.F(r.y) + ", " + ShownText.F(r.width) + ", " + ShownText.F(r.height) + ") size "
                + fontSize + " color " + ShownText.C(material.color);
        }
    }

    public class GUITexture : GUIElement
    {
        public Texture texture { get; set; }
        public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset { get; set; }
        public RectOffset border { get; set; } = new RectOffset();

        // Screen rectangle (origin bottom left): the viewport point, the scale as a share of the screen, plus pixelInset.
        public override Rect GetScreenRect()
        {
            var p = ScreenPoint;
            var s = transform.lossyScale;
            float w = s.x * Screen.width, h = s.y * Screen.height;
            var inset = pixelInset;
            return new Rect(p.x - w * 0.5f + inset.x, p.y - h * 0.5f + inset.y, w + inset.width, h + inset.height);
        }
        internal override string Shown()
        {
            var r = GetScreenRect();
            return (texture != null ? "texture " + ShownText.Q(texture.name) : "no texture") + " at (" + ShownText.F(r.x) + ", " + ShownText.F(r.y) + ", "
                + ShownText.F(r.width) + ", " + ShownText.F(r.height) + ") color " + ShownText.C(color);
        }
    }
}
