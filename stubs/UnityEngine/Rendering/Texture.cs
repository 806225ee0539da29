// Stand-in for UnityEngine.Texture, Texture2D and RenderTexture (Unity's engine is not available here): a Texture2D keeps its
// pixels (row 0 at the bottom, as Unity's) and encodes/decodes PNG in plain code; the screen it reads is blank.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14,
        RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34,
        ETC2_RGB = 45, ETC2_RGBA8 = 47, RG16 = 62, R8 = 63
    }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGB2101010 = 8, DefaultHDR = 9, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        int w, h;
        Color[] px;
        TextureFormat fmt;
        bool mips;

        internal Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
        {
            name = "";
            Allocate(width, height, format, mipmap);
        }
        void Allocate(int width, int height, TextureFormat format, bool mipmap)
        {
            w = Math.Max(0, width); h = Math.Max(0, height); fmt = format; mips = mipmap;
            px = Enumerable.Repeat(Store(new Color(0f, 0f, 0f, 0f)), w * h).ToArray();
        }

        public override int width { get { return w; } set { Allocate(value, h, fmt, mips); } }
        public override int height { get { return h; } set { Allocate(w, value, fmt, mips); } }
        public TextureFormat format { get { return fmt; } }

        bool HasAlpha
        {
            get
            {
                switch (fmt)
                {
                    case TextureFormat.RGB24: case TextureFormat.RGB565: case TextureFormat.R16: case TextureFormat.DXT1: case TextureFormat.RHalf:
                    case TextureFormat.RGHalf: case TextureFormat.RFloat: case TextureFormat.RGFloat: case TextureFormat.PVRTC_RGB4:
                    case TextureFormat.ETC_RGB4: case TextureFormat.ETC2_RGB: case TextureFormat.RG16: case TextureFormat.R8: return false;
                    default: return true;
                }
            }
        }
        // A colour as the texture's format keeps it: 8 (or 4) bits per channel, alpha 1 where the format has none.
        Color Store(Color c)
        {
            bool floats = fmt == TextureFormat.RHalf || fmt == TextureFormat.RGHalf || fmt == TextureFormat.RGBAHalf || fmt == TextureFormat.RFloat
                || fmt == TextureFormat.RGFloat || fmt == TextureFormat.RGBAFloat;
            if (!floats)
            {
                float levels = fmt == TextureFormat.ARGB4444 || fmt == TextureFormat.RGBA4444 ? 15f : 255f;
                Func<float, float> q = v => Mathf.Round(Mathf.Clamp01(v) * levels) / levels;
                c = new Color(q(c.r), q(c.g), q(c.b), q(c.a));
            }
            if (!HasAlpha) c.a = 1f;
            return c;
        }

        void CheckRect(int x, int y, int bw, int bh)
        {
            if (x < 0 || y < 0 || bw < 0 || bh < 0 || x + bw > w || y + bh > h)
                throw new ArgumentException("Texture rectangle is out of bounds (" + x + " + " + bw + " > " + w + " or " + y + " + " + bh + " > " + h + ")");
        }

        public Color[] GetPixels() { return (Color[])px.Clone(); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            CheckRect(x, y, blockWidth, blockHeight);
            var r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++) Array.Copy(px, (y + j) * w + x, r, j * blockWidth, blockWidth);
            return r;
        }
        public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            CheckRect(x, y, blockWidth, blockHeight);
            if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) px[(y + j) * w + x + i] = Store(colors[j * blockWidth + i]);
        }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool Resize(int width, int height) { Allocate(width, height, fmt, mips); return true; }
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { Allocate(width, height, format, hasMipMap); return true; }

        // Reads from the screen (or the active RenderTexture); nothing is drawn anywhere, so what it reads is blank.
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            var blank = Store(new Color(0f, 0f, 0f, 0f));
            int sw = Mathf.RoundToInt(source.width), sh = Mathf.RoundToInt(source.height);
            for (int j = 0; j < sh; j++)
                for (int i = 0; i < sw; i++)
                {
                    int x = destX + i, y = destY + j;
                    if (x >= 0 && y >= 0 && x < w && y < h) px[y * w + x] = blank;
                }
        }

        public byte[] EncodeToPNG()
        {
            var topDown = new Color32[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++) topDown[(h - 1 - y) * w + x] = px[y * w + x];
            return Png.Encode(w, h, topDown, HasAlpha);
        }

        // Decodes a PNG into this texture (its size and format change, as in Unity); other data leaves Unity's 8x8 error image.
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            int iw, ih;
            Color32[] topDown;
            if (!Png.Decode(data, out iw, out ih, out topDown))
            {
                Allocate(8, 8, TextureFormat.ARGB32, false);
                for (int i = 0; i < px.Length; i++) px[i] = Color.red;
                return false;
            }
            Allocate(iw, ih, TextureFormat.ARGB32, mips);
            for (int y = 0; y < ih; y++)
                for (int x = 0; x < iw; x++) px[y * iw + x] = topDown[(ih - 1 - y) * iw + x];
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        internal RenderTexture() : this(256, 256, 24) { }
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            name = ""; this.width = width; this.height = height; this.depth = depth; this.format = format;
        }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public void Release() { }
    }
}
