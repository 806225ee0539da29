// Stand-in for UnityEngine.AssetBundle (Unity's engine is not available here): keeps the downloaded bytes; a bundle's contents can't be read without Unity.
namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        internal readonly byte[] bytes;
        internal AssetBundle(string name, byte[] bytes) { this.name = name; this.bytes = bytes; }
    }
}
