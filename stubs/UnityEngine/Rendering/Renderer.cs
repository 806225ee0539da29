// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer, LineRenderer and MeshFilter (Unity's engine is not
// available here): they keep their materials, meshes and points; nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        HashSet<Material> owned = new HashSet<Material>();
        internal override void ResetAfterClone() { owned = new HashSet<Material>(); }

        public bool enabled { get; set; } = true;
        internal bool seen;
        public int sortingOrder { get; set; }

        // The first use of `material`/`materials` replaces each shared material by this renderer's own copy, once, as in Unity.
        Material Own(int i)
        {
            var m = shared[i];
            if (m != null && !owned.Contains(m))
            {
                m = new Material(m) { name = m.name + " (Instance)" };
                shared[i] = m;
                owned.Add(m);
            }
            return m;
        }
        public Material material
        {
            get { return shared.Length == 0 ? null : Own(0); }
            set { sharedMaterial = value; }
        }
        public Material[] materials
        {
            get { for (int i = 0; i < shared.Length; i++) Own(i); return (Material[])shared.Clone(); }
            set { sharedMaterials = value; }
        }
        public Material sharedMaterial
        {
            get { return shared.Length == 0 ? null : shared[0]; }
            set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        internal virtual bool LocalBounds(out Bounds b) { return LocalBoundsOf(gameObject, out b); }
        public virtual Bounds bounds
        {
            get { Bounds b; return LocalBounds(out b) ? WorldBounds(b, transform.localToWorldMatrix) : new Bounds(transform.position, Vector3.zero); }
        }
        public bool isVisible
        {
            get { if (!enabled || !gameObject.activeInHierarchy) return false; var b = bounds; return Camera.allCameras.Any(c => c.Sees(b, gameObject.layer)); }
        }

        // The object's own drawable bounds in its local space: its mesh, its skinned mesh or its text mesh.
        internal static bool LocalBoundsOf(GameObject go, out Bounds b)
        {
            b = default(Bounds);
            var mf = go.GetComponent<MeshFilter>();
            if (mf != null && mf.sharedMesh != null) { b = mf.sharedMesh.bounds; return true; }
            var skin = go.GetComponent<SkinnedMeshRenderer>();
            if (skin != null && skin.sharedMesh != null) { b = skin.sharedMesh.bounds; return true; }
            var text = go.GetComponent<TextMesh>();
            if (text != null) { b = text.LocalBounds(); return true; }
            return false;
        }
        internal static Bounds WorldBounds(Bounds local, Matrix4x4 toWorld)
        {
            Vector3 c = local.center, e = local.extents;
            var w = new Bounds(toWorld.MultiplyPoint3x4(c), Vector3.zero);
            for (int i = 0; i < 8; i++)
                w.Encapsulate(toWorld.MultiplyPoint3x4(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return w;
        }

        internal string MaterialsShown()
        {
            if (shared.Length == 0) return "no material";
            return string.Join("; ", shared.Select(m => m == null ? "null" : m.name + " " + ShownText.C(m.color) + " q" + m.renderQueue
                + m.Shown()));
        }
        internal override string Shown() { return (enabled ? "" : "(disabled) ") + MaterialsShown() + (sortingOrder != 0 ? " order " + sortingOrder : ""); }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        internal override bool LocalBounds(out Bounds b)
        {
            b = sharedMesh != null ? sharedMesh.bounds : default(Bounds);
            return sharedMesh != null;
        }
        internal override string Shown() { return base.Shown() + "; " + (sharedMesh == null ? "no mesh" : sharedMesh.Shown()); }
    }

    public class LineRenderer : Renderer
    {
        List<Vector3> points = new List<Vector3> { Vector3.zero, new Vector3(0f, 0f, 1f) };
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public int positionCount
        {
            get { return points.Count; }
            set
            {
                int n = Mathf.Max(0, value);
                if (n < points.Count) points.RemoveRange(n, points.Count - n);
                while (points.Count < n) points.Add(Vector3.zero);
            }
        }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= points.Count) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            points[index] = position;
        }
        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= points.Count) { Debug.LogError("LineRenderer.GetPosition index out of bounds!"); return Vector3.zero; }
            return points[index];
        }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }

        public override Bounds bounds
        {
            get
            {
                if (points.Count == 0) return new Bounds(transform.position, Vector3.zero);
                var toWorld = transform.localToWorldMatrix;
                System.Func<Vector3, Vector3> w = p => useWorldSpace ? p : toWorld.MultiplyPoint3x4(p);
                var b = new Bounds(w(points[0]), Vector3.zero);
                foreach (var p in points) b.Encapsulate(w(p));
                b.Expand(Mathf.Max(startWidth, endWidth) * widthMultiplier);
                return b;
            }
        }
        internal override bool LocalBounds(out Bounds b) { b = default(Bounds); return false; }

        internal override string Shown()
        {
            const int most = 16;
            string s = (enabled ? "" : "(disabled) ") + points.Count + " points" + (useWorldSpace ? "" : " (local)") + ": "
                + string.Join(" ", points.Take(most).Select(p => p.ToString("0.###")));
            if (points.Count > most) s += " ... (" + (points.Count - most) + " more)";
            return s + "; colors " + ShownText.C(startColor) + " -> " + ShownText.C(endColor) + "; width " + ShownText.F(startWidth) + " -> " + ShownText.F(endWidth);
        }
    }

    public class MeshFilter : Component
    {
        Mesh meshValue;
        bool ownsMesh;
        internal override void ResetAfterClone() { ownsMesh = false; }

        public Mesh sharedMesh { get { return meshValue; } set { meshValue = value; ownsMesh = false; } }
        // The first use of `mesh` gives this filter its own copy of a shared mesh (or a new empty one), as in Unity.
        public Mesh mesh
        {
            get
            {
                if (meshValue == null) meshValue = new Mesh();
                else if (!ownsMesh) meshValue = meshValue.Copy(meshValue.name + " Instance");
                ownsMesh = true;
                return meshValue;
            }
            set { meshValue = value; ownsMesh = true; }
        }
        internal override string Shown()
        {
            return meshValue == null ? "no mesh" : meshValue.Shown();
        }
    }
}
