// Stand-in for UnityEngine.LayerMask (Unity's engine is not available here): a bit mask of layers, Unity's built-in layer names.
namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] names = new string[32];
        static LayerMask() { names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI"; }

        int mask;
        public int value { get { return mask; } set { mask = value; } }
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }

        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? names[layer] ?? "" : ""; }
        public static int NameToLayer(string layerName) { return System.Array.IndexOf(names, layerName); }
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
        // Host side: names a user layer, as the project's tag manager would.
        public static void SetLayerName(int layer, string layerName) { names[layer] = layerName; }
        public override string ToString() { return mask.ToString(); }
    }
}
