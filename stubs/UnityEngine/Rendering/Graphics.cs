// Stand-in for UnityEngine.Graphics and Gizmos (Unity's engine is not available here): nothing is drawn;
// Graphics.DrawMesh calls of the latest frame that drew are kept in a list for tests and the host, Gizmos.DrawIcon calls too.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Graphics
    {
        public struct MeshDraw
        {
            public Mesh mesh;
            public Matrix4x4 matrix;
            public Material material;
            public int layer;
            public int frame;
        }
        static readonly List<MeshDraw> draws = new List<MeshDraw>();
        // The DrawMesh calls of the latest frame that drew a mesh.
        public static IList<MeshDraw> MeshDraws { get { return draws.AsReadOnly(); } }

        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { DrawMesh(mesh, Matrix4x4.TRS(position, rotation, Vector3.one), material, layer); }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera) { DrawMesh(mesh, position, rotation, material, layer); }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera) { DrawMesh(mesh, matrix, material, layer); }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer)
        {
            if (draws.Count > 0 && draws[draws.Count - 1].frame != Time.frameCount) draws.Clear();
            draws.Add(new MeshDraw { mesh = mesh, matrix = matrix, material = material, layer = layer, frame = Time.frameCount });
        }
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        // The DrawIcon calls so far (the editor draws gizmos: a test calls OnDrawGizmos).
        public static readonly List<KeyValuePair<Vector3, string>> Icons = new List<KeyValuePair<Vector3, string>>();
        public static void DrawIcon(Vector3 center, string name) { Icons.Add(new KeyValuePair<Vector3, string>(center, name)); }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { DrawIcon(center, name); }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
