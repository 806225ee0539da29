// Stand-in for UnityEngine.Camera (Unity's engine is not available here): a real projection as Unity's, nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [System.Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
    public enum TransparencySortMode { Default, Perspective, Orthographic, CustomAxis }

    public class Camera : Behaviour
    {
        float? aspectValue;
        Matrix4x4? projectionValue, worldToCameraValue;

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0.019607844f);
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture { get; set; }
        public DepthTextureMode depthTextureMode { get; set; }
        public TransparencySortMode transparencySortMode { get; set; }

        public static Camera current { get; private set; }
        public static Camera[] allCameras { get { return Enabled().ToArray(); } }
        static IEnumerable<Camera> Enabled()
        {
            return PlayerLoop.SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).OrderBy(c => c.depth);
        }

        float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public Rect pixelRect
        {
            get
            {
                Rect r = rect;
                float w = TargetWidth, h = TargetHeight;
                float x0 = Mathf.Clamp01(r.x), y0 = Mathf.Clamp01(r.y), x1 = Mathf.Clamp01(r.xMax), y1 = Mathf.Clamp01(r.yMax);
                return new Rect(x0 * w, y0 * h, (x1 - x0) * w, (y1 - y0) * h);
            }
            set { float w = TargetWidth, h = TargetHeight; rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h); }
        }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        public float aspect
        {
            get { if (aspectValue.HasValue) return aspectValue.Value; var r = pixelRect; return r.height > 0f ? r.width / r.height : 1f; }
            set { aspectValue = value; }
        }
        public void ResetAspect() { aspectValue = null; }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (projectionValue.HasValue) return projectionValue.Value;
                if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
                float h = orthographicSize, w = h * aspect;
                return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
            }
            set { projectionValue = value; }
        }
        // Camera space is right-handed and looks down -Z (OpenGL), as in Unity; scale of the transform is ignored.
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                if (worldToCameraValue.HasValue) return worldToCameraValue.Value;
                return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
            }
            set { worldToCameraValue = value; }
        }
        public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector4 clip = projectionMatrix * new Vector4(c.x, c.y, c.z, 1f);
            float w = clip.w == 0f ? 1e-7f : clip.w;
            return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -c.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.width == 0f ? 0f : (position.x - r.x) / r.width, r.height == 0f ? 0f : (position.y - r.y) / r.height, position.z);
        }
        // z of the viewport point is the distance from the camera along its view axis.
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 near, far;
            NearFar(position, out near, out far);
            float t = far.z == near.z ? 0f : (-position.z - near.z) / (far.z - near.z);
            return cameraToWorldMatrix.MultiplyPoint3x4(near + (far - near) * t);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near, far;
            NearFar(position, out near, out far);
            var toWorld = cameraToWorldMatrix;
            Vector3 origin = toWorld.MultiplyPoint3x4(near);
            return new Ray(origin, toWorld.MultiplyPoint3x4(far) - origin);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

        // Camera-space points of a viewport point on the near and on the far clip plane.
        void NearFar(Vector3 viewport, out Vector3 near, out Vector3 far)
        {
            var inv = projectionMatrix.inverse;
            float x = viewport.x * 2f - 1f, y = viewport.y * 2f - 1f;
            Vector4 n = inv * new Vector4(x, y, -1f, 1f), f = inv * new Vector4(x, y, 1f, 1f);
            near = new Vector3(n.x, n.y, n.z) / n.w;
            far = new Vector3(f.x, f.y, f.z) / f.w;
        }

        // True when a world box lies at least partly inside the view frustum and its layer is in the culling mask.
        internal bool Sees(Bounds b, int layer)
        {
            if ((cullingMask & (1 << layer)) == 0) return false;
            var m = projectionMatrix * worldToCameraMatrix;
            for (int p = 0; p < 6; p++)
            {
                int row = p / 2; float sign = p % 2 == 0 ? 1f : -1f;
                var plane = new Vector4(m.m30 + sign * m[row, 0], m.m31 + sign * m[row, 1], m.m32 + sign * m[row, 2], m.m33 + sign * m[row, 3]);
                Vector3 c = b.center, e = b.extents;
                float r = e.x * Mathf.Abs(plane.x) + e.y * Mathf.Abs(plane.y) + e.z * Mathf.Abs(plane.z);
                if (plane.x * c.x + plane.y * c.y + plane.z * c.z + plane.w + r < 0f) return false;
            }
            return true;
        }

        internal int renderCount;
        public void Render()
        {
            var previous = current;
            current = this;
            renderCount++;
            current = previous;
        }

        internal override string Shown()
        {
            string s = (orthographic ? "ortho size " + ShownText.F(orthographicSize) : "fov " + ShownText.F(fieldOfView)) + " near " + ShownText.F(nearClipPlane)
                + " far " + ShownText.F(farClipPlane) + " pos " + transform.position + " rot " + transform.eulerAngles;
            if (cullingMask != -1) s += " mask " + cullingMask;
            if (transparencySortMode != TransparencySortMode.Default) s += " sort " + transparencySortMode;
            if (targetTexture != null) s += " target " + targetTexture.width + "x" + targetTexture.height;
            if (depthTextureMode != DepthTextureMode.None) s += " depth " + depthTextureMode;
            return s;
        }
    }
}
