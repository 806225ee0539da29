// Formatting helper for the `tree` lines of the rendering stand-ins (Unity's engine is not available here).
using System.Globalization;

namespace UnityEngine
{
    internal static class ShownText
    {
        internal static string F(float v) { return v.ToString("0.###", CultureInfo.InvariantCulture); }
        internal static string C(Color c) { return "(" + F(c.r) + ", " + F(c.g) + ", " + F(c.b) + ", " + F(c.a) + ")"; }
        internal static string Q(string s) { return s == null ? "null" : "\"" + s.Replace("\n", "\\n") + "\""; }
    }
}
