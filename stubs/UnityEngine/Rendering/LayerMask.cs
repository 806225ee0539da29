// Stand-in for UnityEngine.LayerMask (Unity's engine is not available here): a bit mask of layers.
namespace UnityEngine
{
    public struct LayerMask
    {
        int mask;
        public int value { get { return mask; } set { mask = value; } }
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }

        public override string ToString() { return mask.ToString(); }
    }
}
