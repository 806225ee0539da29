// Stand-in for UnityEngine.Mesh (Unity's engine is not available here): it keeps its arrays; getters return copies, as Unity's.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        Vector4[] tangs = new Vector4[0];
        Vector2[] uv0 = new Vector2[0], uv1 = new Vector2[0];
        Color[] cols = new Color[0];
        List<int[]> subMeshes = new List<int[]> { new int[0] };
        Bounds boundsValue;

        public Mesh() { name = ""; }

        internal Mesh Copy(string copyName)
        {
            var m = new Mesh { name = copyName, verts = verts, norms = norms, tangs = tangs, uv0 = uv0, uv1 = uv1, cols = cols, boundsValue = boundsValue };
            m.subMeshes = subMeshes.Select(s => (int[])s.Clone()).ToList();
            return m;
        }

        public int vertexCount { get { return verts.Length; } }
        public Vector3[] vertices
        {
            get { return (Vector3[])verts.Clone(); }
            set { verts = Copy(value); RecalculateBounds(); }
        }
        public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = Checked(value, norms, "normals"); } }
        public Vector4[] tangents { get { return (Vector4[])tangs.Clone(); } set { tangs = Checked(value, tangs, "tangents"); } }
        public Vector2[] uv { get { return (Vector2[])uv0.Clone(); } set { uv0 = Checked(value, uv0, "uv"); } }
        public Vector2[] uv2 { get { return (Vector2[])uv1.Clone(); } set { uv1 = Checked(value, uv1, "uv2"); } }
        public Color[] colors { get { return (Color[])cols.Clone(); } set { cols = Checked(value, cols, "colors"); } }
        public Color32[] colors32
        {
            get { return cols.Select(c => (Color32)c).ToArray(); }
            set { cols = Checked(value == null ? null : value.Select(c => (Color)c).ToArray(), cols, "colors32"); }
        }

        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
        // Unity refuses (and logs) a per-vertex array whose size is not the vertex count.
        T[] Checked<T>(T[] a, T[] current, string what)
        {
            if (a == null || a.Length == 0 || a.Length == verts.Length) return Copy(a);
            Debug.LogError("Mesh." + what + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
            return current;
        }

        public int subMeshCount
        {
            get { return subMeshes.Count; }
            set { while (subMeshes.Count < value) subMeshes.Add(new int[0]); if (value >= 1 && value < subMeshes.Count) subMeshes.RemoveRange(value, subMeshes.Count - value); }
        }
        public int[] triangles
        {
            get { return subMeshes.SelectMany(s => s).ToArray(); }
            set { subMeshes = new List<int[]> { CheckedTriangles(value) }; RecalculateBounds(); }
        }
        public void SetTriangles(int[] triangles, int submesh)
        {
            if (submesh >= subMeshes.Count) subMeshCount = submesh + 1;
            subMeshes[submesh] = CheckedTriangles(triangles);
            RecalculateBounds();
        }
        public void SetTriangles(List<int> triangles, int submesh) { SetTriangles(triangles.ToArray(), submesh); }
        int[] CheckedTriangles(int[] t)
        {
            t = Copy(t);
            if (t.Length % 3 != 0) { Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3."); return new int[0]; }
            if (t.Any(i => i < 0 || i >= verts.Length)) { Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices."); return new int[0]; }
            return t;
        }

        public Bounds bounds { get { return boundsValue; } set { boundsValue = value; } }
        public void RecalculateBounds()
        {
            if (verts.Length == 0) { boundsValue = new Bounds(); return; }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (var v in verts) b.Encapsulate(v);
            boundsValue = b;
        }
        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Length];
            foreach (var s in subMeshes)
                for (int i = 0; i + 2 < s.Length; i += 3)
                {
                    Vector3 a = verts[s[i]], b = verts[s[i + 1]], c = verts[s[i + 2]];
                    Vector3 face = Vector3.Cross(b - a, c - a);
                    n[s[i]] += face; n[s[i + 1]] += face; n[s[i + 2]] += face;
                }
            norms = n.Select(v => v.normalized).ToArray();
        }
        internal string Shown()
        {
            return "mesh " + ShownText.Q(name) + " " + vertexCount + " vertices " + triangles.Length / 3 + " triangles"
                + (cols.Length > 0 ? " colors " + string.Join(" ", cols.Distinct().Select(ShownText.C)) : "");
        }
        public void Optimize() { }
        public void Clear() { Clear(true); }
        public void Clear(bool keepVertexLayout)
        {
            verts = new Vector3[0]; norms = new Vector3[0]; tangs = new Vector4[0]; uv0 = new Vector2[0]; uv1 = new Vector2[0]; cols = new Color[0];
            subMeshes = new List<int[]> { new int[0] };
            boundsValue = new Bounds();
        }
    }
}
