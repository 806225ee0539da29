// Plain PNG encoder and decoder for the Texture2D stand-in (Unity's engine is not available here): 8-bit RGB/RGBA out;
// in: non-interlaced greyscale, RGB, palette, grey+alpha and RGBA at the usual bit depths. Rows are top-down here.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    internal static class Png
    {
        static readonly byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static readonly uint[] crcTable = MakeCrcTable();
        static uint[] MakeCrcTable()
        {
            var t = new uint[256];
            for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[n] = c; }
            return t;
        }
        static uint Crc(byte[] type, byte[] data)
        {
            uint c = 0xFFFFFFFFu;
            foreach (var b in type) c = crcTable[(c ^ b) & 0xFF] ^ (c >> 8);
            foreach (var b in data) c = crcTable[(c ^ b) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }
        static void BigEndian(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var t = Encoding.ASCII.GetBytes(type);
            BigEndian(s, (uint)data.Length); s.Write(t, 0, 4); s.Write(data, 0, data.Length); BigEndian(s, Crc(t, data));
        }

        internal static byte[] Encode(int width, int height, Color32[] topDown, bool alpha)
        {
            int bpp = alpha ? 4 : 3;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + width * bpp];
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        var c = topDown[y * width + x];
                        int o = 1 + x * bpp;
                        row[o] = c.r; row[o + 1] = c.g; row[o + 2] = c.b;
                        if (alpha) row[o + 3] = c.a;
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            var header = new MemoryStream();
            BigEndian(header, (uint)width); BigEndian(header, (uint)height);
            header.WriteByte(8); header.WriteByte((byte)(alpha ? 6 : 2)); header.WriteByte(0); header.WriteByte(0); header.WriteByte(0);
            var png = new MemoryStream();
            png.Write(signature, 0, signature.Length);
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        internal static bool Decode(byte[] data, out int width, out int height, out Color32[] topDown)
        {
            width = height = 0; topDown = null;
            try { return DecodeChecked(data, out width, out height, out topDown); }
            catch (Exception) { return false; }
        }

        static bool DecodeChecked(byte[] data, out int width, out int height, out Color32[] topDown)
        {
            width = height = 0; topDown = null;
            if (data == null || data.Length < 8) return false;
            for (int i = 0; i < 8; i++) if (data[i] != signature[i]) return false;
            int depth = 0, colorType = 0, interlace = 0;
            byte[] palette = null, trns = null;
            var idat = new MemoryStream();
            for (int p = 8; p + 8 <= data.Length;)
            {
                int len = (data[p] << 24) | (data[p + 1] << 16) | (data[p + 2] << 8) | data[p + 3];
                string type = Encoding.ASCII.GetString(data, p + 4, 4);
                int start = p + 8;
                if (len < 0 || start + len > data.Length) return false;
                if (type == "IHDR")
                {
                    width = (data[start] << 24) | (data[start + 1] << 16) | (data[start + 2] << 8) | data[start + 3];
                    height = (data[start + 4] << 24) | (data[start + 5] << 16) | (data[start + 6] << 8) | data[start + 7];
                    depth = data[start + 8]; colorType = data[start + 9]; interlace = data[start + 12];
                }
                else if (type == "PLTE") { palette = new byte[len]; Array.Copy(data, start, palette, 0, len); }
                else if (type == "tRNS") { trns = new byte[len]; Array.Copy(data, start, trns, 0, len); }
                else if (type == "IDAT") idat.Write(data, start, len);
                else if (type == "IEND") break;
                p = start + len + 4;
            }
            if (width <= 0 || height <= 0 || interlace != 0) return false;
            int channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 3 ? 1 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
            if (channels == 0 || (colorType == 3 && palette == null)) return false;
            int bitsPerPixel = channels * depth;
            int stride = (width * bitsPerPixel + 7) / 8, bpp = Math.Max(1, bitsPerPixel / 8);
            var raw = new MemoryStream();
            idat.Position = 0;
            using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
            var bytes = raw.ToArray();
            if (bytes.Length < height * (stride + 1)) return false;

            var prev = new byte[stride];
            var cur = new byte[stride];
            topDown = new Color32[width * height];
            for (int y = 0; y < height; y++)
            {
                int filter = bytes[y * (stride + 1)];
                Array.Copy(bytes, y * (stride + 1) + 1, cur, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                    switch (filter)
                    {
                        case 1: cur[i] = (byte)(cur[i] + a); break;
                        case 2: cur[i] = (byte)(cur[i] + b); break;
                        case 3: cur[i] = (byte)(cur[i] + ((a + b) >> 1)); break;
                        case 4:
                            int pa = Math.Abs(b - c), pb = Math.Abs(a - c), pc = Math.Abs(a + b - 2 * c);
                            cur[i] = (byte)(cur[i] + (pa <= pb && pa <= pc ? a : pb <= pc ? b : c)); break;
                    }
                }
                for (int x = 0; x < width; x++) topDown[y * width + x] = Pixel(cur, x, colorType, depth, channels, palette, trns);
                var t = prev; prev = cur; cur = t;
            }
            return true;
        }

        // Sample n of a row (the high byte for 16-bit samples, scaled up for 1/2/4-bit greyscale).
        static int Sample(byte[] row, int n, int depth, bool scale)
        {
            if (depth == 8) return row[n];
            if (depth == 16) return row[n * 2];
            int perByte = 8 / depth, shift = 8 - depth * (n % perByte + 1);
            int v = (row[n / perByte] >> shift) & ((1 << depth) - 1);
            return scale ? v * 255 / ((1 << depth) - 1) : v;
        }

        static Color32 Pixel(byte[] row, int x, int colorType, int depth, int channels, byte[] palette, byte[] trns)
        {
            int n = x * channels;
            switch (colorType)
            {
                case 0:
                    {
                        byte g = (byte)Sample(row, n, depth, true);
                        int rawValue = depth == 16 ? (row[n * 2] << 8) | row[n * 2 + 1] : Sample(row, n, depth, false);
                        bool clear = trns != null && trns.Length >= 2 && rawValue == ((trns[0] << 8) | trns[1]);
                        return new Color32(g, g, g, (byte)(clear ? 0 : 255));
                    }
                case 2:
                    return new Color32((byte)Sample(row, n, depth, true), (byte)Sample(row, n + 1, depth, true), (byte)Sample(row, n + 2, depth, true), 255);
                case 3:
                    {
                        int i = Sample(row, n, depth, false);
                        if (i * 3 + 2 >= palette.Length) return new Color32(0, 0, 0, 255);
                        return new Color32(palette[i * 3], palette[i * 3 + 1], palette[i * 3 + 2], trns != null && i < trns.Length ? trns[i] : (byte)255);
                    }
                case 4:
                    {
                        byte g = (byte)Sample(row, n, depth, true);
                        return new Color32(g, g, g, (byte)Sample(row, n + 1, depth, true));
                    }
                default:
                    return new Color32((byte)Sample(row, n, depth, true), (byte)Sample(row, n + 1, depth, true), (byte)Sample(row, n + 2, depth, true), (byte)Sample(row, n + 3, depth, true));
            }
        }
    }
}
